using UnityEngine;
using Xunit;

public class TitleTests {
	[Fact]
	public void FirstLaunchShowsAttentionThenButtonsSlideInWithBgm103 () {
		Play.Boot ("Title");
		Assert.NotNull (GameObject.Find ("UICanvas/AttensionPrefab"));
		Engine.Run (8f);
		Assert.Null (GameObject.Find ("UICanvas/AttensionPrefab"));
		Assert.True (Play.Has ("bgm: Sound/BGM/103"));
		Assert.Equal (-132f, Play.Find ("UICanvas/TitileBtn/Continue").transform.localPosition.x);
		Assert.False (Play.Find ("Manager").GetComponent<TitleManager> () == null);
	}

	[Fact]
	public void ContinueFadesIntoTheGameSceneAtTheSavedScene () {
		Play.Boot ("Title");
		Engine.Run (8f);
		GameData.Instance.SceneString = "SCENE_CLASS_ROOM_2DAY";
		Play.Send ("Manager", "OnStartContinue", null, 4f);
		Assert.Equal ("Black", UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name);
		Assert.NotNull (GameObject.Find ("PanoramaView/ClassRoom"));
	}
}
