using UnityEngine;

public class DestroyPrefabScript : MonoBehaviour {

	/// <summary>
	/// destroy prefab
	/// </summary>
	public void DestoryPrefab() {
		// Public so a UI or animation event can remove the whole object.
		Destroy(this.gameObject);
	}

}
