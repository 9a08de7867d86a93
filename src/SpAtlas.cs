using UnityEngine;
using System.Collections.Generic;

// An asset that stores the atlas texture and information regarding all sprites contained in it.
public class SpAtlas : ScriptableObject
{
	// |  Asset Configs	//

	public bool AutoUpdate;
	public bool ForceSquare;
	public string Identifier;

	// |  Packer Configs	//

	public List<SpSource> Sources = new List<SpSource>(); // List of sources to pack
	public int Width, Height; // Dimensions of the final atlas texture

	public SpPadStyle DefaultPadStyle;
	public int DefaultPadSize = 1;
	public bool DefaultTrim = true;

	// |  Output		//

	public Texture2D Texture;

	public List<Sprite> Sprites = new List<Sprite>();

	public bool Dirty = true;
}

/// <summary>
/// Division that yields 0 instead of infinity or NaN, so Divide(5, 0) is 0.
/// </summary>
public static class SpHelper
{
	public static float Divide(float a, float b)
	{
		return b != 0.0f ? a / b : 0.0f;
	}
}
