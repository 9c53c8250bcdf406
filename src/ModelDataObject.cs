/*
 * A plain data holder that pairs a name with a list of model name strings; the list starts empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelDataObject {

	public string name;
	public List<string> modelList = new List<string> ();
}
