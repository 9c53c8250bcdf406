/*
 * Pairs a UI widget with the index of the data it shows.
 */
using UnityEngine;

[System.Serializable]
public class Syvenex_LoopItemObject
{
    public UIWidget widget=null;
    public int dataIndex = -1;
}
public class Syvenex_LoopItemData
{
}
