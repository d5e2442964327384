/*
 * Sets up a character-creator avatar. Blend-shape weights are restored from GamePlayerPrefs under
 * one key per shape index, and colour and style indices are read from gameManagerSingleton for the
 * current gender. Colour indices pick entries in the singleton's colour arrays, which are painted
 * onto the renderer's shared materials by material name. Style indices pick which children of the
 * parent transform are active. Next and Previous step an index with wrap-around and redraw at
 * once, and ChangeStat edits a blend shape. Nothing is stored until SaveAvatarConfiguration writes
 * the weights, singleton fields and prefs, then returns to the main menu.
 */
using UnityEngine;

public class AvatarScript : MonoBehaviour
{
	/// <summary>
	/// Read once in Awake from the shared mesh; it bounds every blend-shape load and save loop.
	/// </summary>
	private int blendShapeCount;
	public SkinnedMeshRenderer skinnedMeshRenderer;
	private Mesh skinnedMesh;
	/// <summary>
	/// Key prefix made from the game object's name, with the blend-shape index appended, so each
	/// avatar object keeps its own weights.
	/// </summary>
	private string avatarNameDefinition;
	/// <summary>
	/// The colour fields hold indices into the matching colour arrays on gameManagerSingleton, not
	/// colours.
	/// </summary>
	private int skinColor;
	private int shirtColor;
	private int shoeColor;
	private int pantsColor;
	private int hairColor;
	private int jacketColor;
	/// <summary>
	/// Each style index selects one child of rootTransform within its group, and the Length fields
	/// are the group sizes that TestItem uses to find where each group starts.
	/// </summary>
	public int hairStyle;
	public int browStyle;
	public int facialhairStyle;
	public int hairLength;
	public int browLength;
	public int facialHairLength;

	/// <summary>
	/// Parent of this object. TestItem treats its children as brows, then facial hair, then hair.
	/// </summary>
	public Transform rootTransform;



	void Awake()
	{
		rootTransform = transform.parent.transform;
		avatarNameDefinition = gameObject.name + "_avatar_definition_";
		skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
		skinnedMesh = GetComponent<SkinnedMeshRenderer>().sharedMesh;

		blendShapeCount = skinnedMesh.blendShapeCount;

		// Only the key for index 0 is checked. If it exists, every weight is loaded, with 0 for
		// any missing index. Otherwise all weights start at 50 and are stored, so the next load
		// takes the first branch.
		if (GamePlayerPrefs.HasKey(avatarNameDefinition + 0))
		{
			for (int i = 0; i < blendShapeCount; i++)
			{
				skinnedMeshRenderer.SetBlendShapeWeight(i, GamePlayerPrefs.GetFloat(avatarNameDefinition + i, 0));
			}
		}
		else
		{
			for (int i = 0; i < blendShapeCount; i++)
			{
				float tempWeight = 50;
				skinnedMeshRenderer.SetBlendShapeWeight(i, tempWeight);
				GamePlayerPrefs.SetFloat(avatarNameDefinition + i, tempWeight);
			}
		}
		// GetColor has to run before TestItem because it fills the style indices and group lengths
		// that TestItem reads.
		GetColor();
		TestItem();
	}

	/// <summary>
	/// Only the renderer changes here; SaveAvatarConfiguration later reads the weight back from it.
	/// </summary>
	public void ChangeStat(int statNo, float statValue)
	{
		skinnedMeshRenderer.SetBlendShapeWeight(statNo, statValue);
	}



	void GetColor()
	{
		// For any gender other than male or female, no field is updated and the current values are
		// used below.
		if(gameManagerSingleton.Instance.avatarGender == "male")
		{
			skinColor = gameManagerSingleton.Instance.mSkinColor;
			shoeColor = gameManagerSingleton.Instance.mShoeColor;
			pantsColor = gameManagerSingleton.Instance.mPantsColor;
			shirtColor = gameManagerSingleton.Instance.mShirtColor;
			hairColor = gameManagerSingleton.Instance.mHairColor;
			jacketColor = gameManagerSingleton.Instance.mJacketColor;
			hairStyle = gameManagerSingleton.Instance.mHair;
			browStyle = gameManagerSingleton.Instance.mBrows;
			facialhairStyle = gameManagerSingleton.Instance.mFacialHair;
			hairLength = gameManagerSingleton.Instance.mHairLength;
			browLength = gameManagerSingleton.Instance.mBrowlength;
			facialHairLength = gameManagerSingleton.Instance.mFacialHairLength;
		}
		else if(gameManagerSingleton.Instance.avatarGender == "female")
		{
			skinColor = gameManagerSingleton.Instance.fSkinColor;
			shoeColor = gameManagerSingleton.Instance.fShoeColor;
			pantsColor = gameManagerSingleton.Instance.fPantsColor;
			shirtColor = gameManagerSingleton.Instance.fShirtColor;
			hairColor = gameManagerSingleton.Instance.fHairColor;
			jacketColor = gameManagerSingleton.Instance.fJacketColor;
			hairStyle = gameManagerSingleton.Instance.fHair;
			browStyle = gameManagerSingleton.Instance.fBrows;
			hairLength = gameManagerSingleton.Instance.fHairLength;
			browLength = gameManagerSingleton.Instance.fBrowLength;
			// The female data has no facial-hair group, so its length is 0 and the hair group in
			// TestItem starts right after the brows; facialhairStyle is left unchanged.
			facialHairLength = 0;
		}

		// Materials are matched by exact name; any other material keeps its colour.
		foreach(Material mat in skinnedMeshRenderer.sharedMaterials)
		{
			if(mat.name == "mplouza")
			{
				mat.color = gameManagerSingleton.Instance.shirtColor[shirtColor];
			}
			else if(mat.name == "flesh")
			{
				mat.color = gameManagerSingleton.Instance.skinColor[skinColor];
			}
			else if(mat.name == "Shoes")
			{
				mat.color = gameManagerSingleton.Instance.shoeColor[shoeColor];
			}
			else if(mat.name == "Panteloni")
			{
				mat.color = gameManagerSingleton.Instance.pantsColor[pantsColor];
			}
			else if(mat.name == "hair")
			{
				mat.color = gameManagerSingleton.Instance.hairColor[hairColor];
			}
			else if(mat.name == "jacket")
			{
				mat.color = gameManagerSingleton.Instance.jacketColor[jacketColor];
			}
		}



	}

	void SetColor()
	{
		// Copies the indices back into the singleton for the current gender. The Length fields are
		// not written back, and the female branch has no facial-hair style.
		if(gameManagerSingleton.Instance.avatarGender == "male")
		{
			gameManagerSingleton.Instance.mSkinColor = skinColor;
			gameManagerSingleton.Instance.mShoeColor = shoeColor;
			gameManagerSingleton.Instance.mPantsColor = pantsColor;
			gameManagerSingleton.Instance.mShirtColor = shirtColor;
			gameManagerSingleton.Instance.mHairColor = hairColor;
			gameManagerSingleton.Instance.mJacketColor = jacketColor;
			gameManagerSingleton.Instance.mHair = hairStyle;
			gameManagerSingleton.Instance.mBrows = browStyle;
			gameManagerSingleton.Instance.mFacialHair = facialhairStyle;
		}
		else if(gameManagerSingleton.Instance.avatarGender == "female")
		{
			gameManagerSingleton.Instance.fSkinColor = skinColor;
			gameManagerSingleton.Instance.fShoeColor = shoeColor;
			gameManagerSingleton.Instance.fPantsColor = pantsColor;
			gameManagerSingleton.Instance.fShirtColor = shirtColor;
			gameManagerSingleton.Instance.fHairColor = hairColor;
			gameManagerSingleton.Instance.fJacketColor = jacketColor;
			gameManagerSingleton.Instance.fHair = hairStyle;
			gameManagerSingleton.Instance.fBrows = browStyle;
		}

	}

	/// <summary>
	/// Stores the same values under keys with an m or f prefix; SaveAvatarConfiguration calls
	/// GamePlayerPrefs.Save afterwards.
	/// </summary>
	void SetPlayerPrefs()
	{
		if(gameManagerSingleton.Instance.avatarGender == "male")
		{
			GamePlayerPrefs.SetInt("mSkinColor", skinColor);
			GamePlayerPrefs.SetInt("mShoeColor", shoeColor);
			GamePlayerPrefs.SetInt("mPantsColor", pantsColor);
			GamePlayerPrefs.SetInt("mShirtColor", shirtColor);
			GamePlayerPrefs.SetInt("mHairColor", hairColor);
			GamePlayerPrefs.SetInt("mJacketColor", jacketColor);
			GamePlayerPrefs.SetInt("mHair", hairStyle);
			GamePlayerPrefs.SetInt("mBrows", browStyle);
			GamePlayerPrefs.SetInt("mFacialHair", facialhairStyle);
		}
		else if(gameManagerSingleton.Instance.avatarGender == "female")
		{
			GamePlayerPrefs.SetInt("fSkinColor", skinColor);
			GamePlayerPrefs.SetInt("fShoeColor", shoeColor);
			GamePlayerPrefs.SetInt("fPantsColor", pantsColor);
			GamePlayerPrefs.SetInt("fShirtColor", shirtColor);
			GamePlayerPrefs.SetInt("fHairColor", hairColor);
			GamePlayerPrefs.SetInt("fJacketColor", jacketColor);
			GamePlayerPrefs.SetInt("fHair", hairStyle);
			GamePlayerPrefs.SetInt("fBrows", browStyle);
		}
	}

	/// <summary>
	/// Same name-to-colour mapping as the end of GetColor, run after each colour step to preview
	/// the choice.
	/// </summary>
	void TestColor()
	{
		foreach(Material mat in skinnedMeshRenderer.sharedMaterials)
		{
			if(mat.name == "mplouza")
			{
				mat.color = gameManagerSingleton.Instance.shirtColor[shirtColor];
			}
			else if(mat.name == "flesh")
			{
				mat.color = gameManagerSingleton.Instance.skinColor[skinColor];
			}
			else if(mat.name == "Shoes")
			{
				mat.color = gameManagerSingleton.Instance.shoeColor[shoeColor];
			}
			else if(mat.name == "Panteloni")
			{
				mat.color = gameManagerSingleton.Instance.pantsColor[pantsColor];
			}
			else if(mat.name == "hair")
			{
				mat.color = gameManagerSingleton.Instance.hairColor[hairColor];
			}
			else if(mat.name == "jacket")
			{
				mat.color = gameManagerSingleton.Instance.jacketColor[jacketColor];
			}
		}
	}
	/// <summary>
	/// Advances the named setting by one and wraps past the last index to 0; for example, with five
	/// shirt colours, index 4 goes to 5 and then resets to 0. Colour items repaint through
	/// TestColor, style items re-toggle children through TestItem, and an unknown item string
	/// changes nothing.
	/// </summary>
	public void Next(string item)
	{
		if(item  == "shirt")
		{
			shirtColor ++;
			if(shirtColor > gameManagerSingleton.Instance.shirtColor.Length - 1)
			{
				shirtColor = 0;
			}
			TestColor();
		}
		else if(item  == "shoes")
		{
			shoeColor ++;
			if(shoeColor > gameManagerSingleton.Instance.shoeColor.Length - 1)
			{
				shoeColor = 0;
			}
			TestColor();
		}
		else if(item  == "pants")
		{
			pantsColor ++;
			if(pantsColor > gameManagerSingleton.Instance.pantsColor.Length - 1)
			{
				pantsColor = 0;
			}
			TestColor();
		}
		else if(item == "hairColor")
		{
			hairColor ++;
			if(hairColor > gameManagerSingleton.Instance.hairColor.Length - 1)
			{
				hairColor = 0;
			}
			TestColor();
		}
		else if(item  == "skin")
		{
			skinColor ++;
			if(skinColor > gameManagerSingleton.Instance.skinColor.Length - 1)
			{
				skinColor = 0;
			}
			TestColor();
		}
		else if(item == "jacket")
		{
			jacketColor ++;
			if(jacketColor > gameManagerSingleton.Instance.jacketColor.Length - 1)
			{
				jacketColor = 0;
			}
			TestColor();
		}
		else if(item == "hairStyle")
		{
			hairStyle ++;
			if(hairStyle > hairLength -1)
			{
				hairStyle = 0;
			}
			TestItem();
		}
		else if(item == "eyeBrows")
		{
			browStyle ++;
			if(browStyle > browLength - 1)
			{
				browStyle = 0;
			}
			TestItem();
		}
		else if(item == "facialHair")
		{
			facialhairStyle ++;
			if(facialhairStyle > facialHairLength - 1)
			{
				facialhairStyle = 0;
			}
			TestItem();
		}
	}

	/// <summary>
	/// Example: with browLength 3, facialHairLength 2, hairLength 4 and styles brow 1, facial hair
	/// 0, hair 2, children 0 to 8 are hidden, then children 1, 3 and 7 are shown.
	/// </summary>
	void TestItem()
	{
		// Hiding every child in the three groups first leaves exactly one shown per group.
		for(int i = 0; i < browLength + facialHairLength + hairLength ; i++)
		{
			rootTransform.GetChild(i).transform.gameObject.SetActive(false);
		}
		rootTransform.GetChild(browStyle).transform.gameObject.SetActive(true);

		// Facial hair is shown only for male; for female, facialHairLength is 0, so the hair
		// offset below starts at browLength.
		if (gameManagerSingleton.Instance.avatarGender == "male") {
			rootTransform.GetChild(browLength + facialhairStyle).transform.gameObject.SetActive(true);
		}
		rootTransform.GetChild(browLength + facialHairLength + hairStyle).transform.gameObject.SetActive(true);
	}
	/// <summary>
	/// Mirror of Next: steps back by one and wraps below 0 to the last index, so shirt colour 0
	/// becomes the last shirt colour.
	/// </summary>
	public void Previous(string item)
	{
		if(item  == "shirt")
		{
			shirtColor --;
			if(shirtColor  < 0)
			{
				shirtColor = gameManagerSingleton.Instance.shirtColor.Length -1;
			}
			TestColor();
		}
		else if(item  == "shoes")
		{
			shoeColor --;
			if(shoeColor  < 0)
			{
				shoeColor = gameManagerSingleton.Instance.shoeColor.Length -1;
			}
			TestColor();
		}
		else if(item  == "pants")
		{
			pantsColor --;
			if(pantsColor < 0)
			{
				pantsColor = gameManagerSingleton.Instance.pantsColor.Length -1;
			}
			TestColor();
		}
		else if(item == "hairColor")
		{
			hairColor --;
			if(hairColor < 0)
			{
				hairColor = gameManagerSingleton.Instance.hairColor.Length -1;
			}
			TestColor();
		}
		else if(item  == "skin")
		{
			skinColor --;
			if(skinColor  < 0)
			{
				skinColor = gameManagerSingleton.Instance.skinColor.Length -1;
			}
			TestColor();
		}
		else if(item == "jacket")
		{
			jacketColor --;
			if(jacketColor  < 0)
			{
				jacketColor = gameManagerSingleton.Instance.jacketColor.Length -1;
			}
			TestColor();
		}
		else if(item  == "hairStyle")
		{
			hairStyle --;
			if(hairStyle < 0)
			{
				hairStyle = hairLength -1;
			}
			TestItem();
		}
		else if(item == "eyeBrows")
		{
			browStyle --;
			if(browStyle  < 0)
			{
				browStyle = browLength -1;
			}
			TestItem();
		}
		else if(item == "facialHair")
		{
			facialhairStyle --;
			if(facialhairStyle < 0)
			{
				facialhairStyle = facialHairLength -1;
			}
			TestItem();
		}
	}

	/// <summary>
	/// The order matters. Weights are read from the renderer into prefs, SetColor updates the
	/// singleton, SetPlayerPrefs stores the indices, Save writes everything, and only then does the
	/// scene change.
	/// </summary>
	public void SaveAvatarConfiguration() {

		for (int i = 0; i < blendShapeCount; i++)
		{
			GamePlayerPrefs.SetFloat(avatarNameDefinition + i, skinnedMeshRenderer.GetBlendShapeWeight(i));
		}
		SetColor();

		SetPlayerPrefs();

		GamePlayerPrefs.Save();

		gameManagerSingleton.Instance.MainMenu();
	}
}
