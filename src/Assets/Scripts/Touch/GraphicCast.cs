using UnityEngine.UI;

/// <summary>
/// 何も描かずにタッチだけ受けるGraphic
/// </summary>
public class GraphicCast : Graphic {
}
