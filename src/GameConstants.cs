/*
 * Lazily created singleton holding per-flag lookup tables. A flag index selects both a flag image
 * and a character texture from two parallel 14-entry arrays. It also loads the game scene.
 */
using UnityEngine;

public class GameConstants : UnityEngine.Object {

	private static GameConstants instance;
	private string[] flagsFilenames;
	private string[] chibiTextureFilenames;
	private string[] fallbackChibiTextureFilenames;

	protected GameConstants() {
		flagsFilenames = new string[14] { "chech-flag.png",
			"china-flag.png",
			"germany-flag.png",
			"great-britan-flag.png",
			"japan-flag.png",
			"romanian-flag.png",
			"russia-flag.png",
			"south-corea-flag.png",
			"sweeden-flag.png",
			"united-states-flag.png",
			"france-flag.png",
			"italy-flag.png",
			"poland-flag.png",
			"spain-flag.png"
		};
		chibiTextureFilenames = new string[14] { "chibi8",
			"chibi6",
			"chibi2",
			"chibi4",
			"chibi1",
			"chibi5",
			"chibi9",
			"chibi6",
			"chibi7",
			"chibi3",
			"chibi9",
			"chibi0",
			"chibi2",
			"chibi2"
		};
		
		fallbackChibiTextureFilenames = new string[2] { "chibi0", "chibi1" };
	}

	public static GameConstants Instance {
		get {
			if (instance == null) { 
				instance = new GameConstants();
			}
			return instance;
		}
	}

	public string[] FlagsFilenames {
		get { return flagsFilenames; } 
	}

	public string FlagFilename(int flag) {
		return flagsFilenames[flag];
	}

	public Texture PlayerTextureForFlag(int flag, bool needFallback) {
		// Out-of-range flags are clamped to 0..13 here, unlike FlagFilename, which throws for
		// them.
		flag = Mathf.Clamp (flag, 0, chibiTextureFilenames.Length - 1);
		string textureName = chibiTextureFilenames [flag];

		// Fallback takes the first fallback name that differs from the flag's own texture. Flag 0
		// ("chibi8") gets "chibi0", and flag 11 ("chibi0") gets "chibi1".
		if (needFallback) {
			foreach(string name in fallbackChibiTextureFilenames) {
				if(textureName != name) {
					textureName = name;
					break;
				}
			}
		}

		return Resources.Load( textureName ) as Texture;
	}

	public void LoadGameScene() {
		Application.LoadLevel ("ArcherySceen3");
	}

}
