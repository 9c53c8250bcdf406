/*
 * Holds one template style parsed from XML: id, name, model names.
 */
using UnityEngine;
using System.Collections.Generic;
namespace CS.UI.Right.DrawRoom
{
	class ModelDataObject
	{

		public string id;
		public string name;
		public List<string> modelList = new List<string>();
	}
}
