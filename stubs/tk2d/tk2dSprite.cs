// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite): sprite state only, nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour {
	static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
	public Color color = new Color(1f, 1f, 1f, 1f);
	public Vector3 scale = new Vector3(1f, 1f, 1f);
	// Host side: the name of the sprite shown (null until SetSprite).
	public string spriteName;
	// A stable id per sprite name (0 before any SetSprite), as a collection's index would be.
	public int spriteId { get { return spriteName == null ? 0 : IdOf(spriteName); } }
	public void SetSprite(string name) { spriteName = name; }
	static int IdOf(string name) {
		int id;
		if (!ids.TryGetValue(name, out id)) ids[name] = id = ids.Count + 1;
		return id;
	}
}

public class tk2dSprite : tk2dBaseSprite {}

public class tk2dSlicedSprite : tk2dBaseSprite {
	public Vector2 dimensions = new Vector2(50f, 50f);
}
