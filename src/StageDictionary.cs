/*
 * Maps stage file names to display names; NameFor returns the first match and throws if no entry
 * matches.
 */
using System.Linq;
using UnityEngine;
using static StageDictionary;

public class StageDictionary : ScriptableObject
{
	public StringTouple[] StageNames;

	[System.Serializable]
	public struct StringTouple
	{
		public string file;
		public string name;
	}

	public string NameFor(string file)
	{
		Debug.Log(file);
		return StageNames.First(st=>st.file == file).name;
	}
}
