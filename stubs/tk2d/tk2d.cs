// Stand-in for 2D Toolkit (tk2d, not available here): sprites keep their colour; nothing is drawn.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] Color _color = Color.white;

	public Color color { get { return _color; } set { _color = value; } }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dTextMesh : MonoBehaviour { }
