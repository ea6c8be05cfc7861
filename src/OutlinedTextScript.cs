using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Text drawn with an outline: the text mesh and its outline copies always show the same string.
/// </summary>
public class OutlinedTextScript : MonoBehaviour
{
	public List<TextMesh> TextMeshes = new List<TextMesh>();

	private string sText = "";

	// Written to every mesh at once, so it works before this script's own Start.
	public string text
	{
		get { return sText; }
		set
		{
			sText = value;
			foreach (TextMesh textMesh in TextMeshes)
			{
				if (textMesh != null)
					textMesh.text = value;
			}
		}
	}
}
