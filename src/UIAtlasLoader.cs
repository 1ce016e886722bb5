/*
 * Picks one of three asset tiers from the screen width on Awake and gives each assigned reference
 * atlas or font a replacement. Each replacement comes from a prefab loaded from Resources, whose
 * path joins a tier folder, the configured name and a tier suffix. Unassigned references are
 * skipped. In the editor nothing happens while disableInEditor is set. Optional labels show the
 * raw screen width and height.
 */
using UnityEngine;


public class UIAtlasLoader : MonoBehaviour 
{
	public UIAtlas ReferenceMenuBackground;
	public string MenuBackgroundName;
	public UIAtlas ReferenceMenuAtlas;
	public string MenuAtlasName;
	public UIAtlas ReferenceAreasAtlas;
	public string AreasAtlasName;
	public UIFont ReferenceFontLarge;
	public string FontLargeName;
	public UIFont ReferenceFontSmall;
	public string FontSmallName;
	public UILabel screenWidthLabel;
	public UILabel screenHeightLabel;
	public bool disableInEditor = true;
	
	public int HDResolutionCutOff = 960;
	public int UHDResolutionCutOff = 2048;
	
	// Use this for initialization
	void Awake () 
	{
		// Returning here leaves every reference's replacement untouched and the labels unfilled.
		if(disableInEditor && Application.isEditor)
			return;
		
		int height = Screen.height;
		int width = Screen.width;
		
		if(screenHeightLabel)
			screenHeightLabel.text = height.ToString();
		if(screenWidthLabel)
			screenWidthLabel.text = width.ToString();
		
		GameObject backgroundAtlas = null;
		GameObject menuAtlas = null;
		GameObject areasAtlas = null;
		GameObject fontLarge = null;
		GameObject fontSmall = null;
		
		// Only width picks the tier. With the defaults, 2048 or more is UHD, 960 to 2047 is HD,
		// and anything narrower is SD, so a width of 1280 loads HD.
		if(width >= UHDResolutionCutOff)
		{		
			if(ReferenceMenuBackground)
			{
				// Example: a background name of Main at UHD loads "Menu/SRC/UHD/Main_UHD".
				backgroundAtlas = Resources.Load("Menu/SRC/UHD/" + MenuBackgroundName + "_UHD", typeof(GameObject)) as GameObject;
			}
			if(ReferenceMenuAtlas)
			{
				menuAtlas = Resources.Load("Menu/SRC/UHD/" + MenuAtlasName + "_UHD", typeof(GameObject)) as GameObject;
			}
			if(ReferenceAreasAtlas)
			{
				areasAtlas = Resources.Load("Menu/SRC/UHD/Areas/" + AreasAtlasName + "_UHD", typeof(GameObject)) as GameObject;
			}
			if(ReferenceFontLarge)
			{
				// Fonts are loaded without a type filter and then cast to GameObject, so a
				// non-GameObject asset at that path yields null.
				fontLarge = Resources.Load("Fonts/SRC/UHD/" + FontLargeName + "_UHD") as GameObject;
			}	
			if(ReferenceFontSmall)
			{
				fontSmall = Resources.Load("Fonts/SRC/UHD/" + FontSmallName + "_UHD") as GameObject;
			}
		}
		else if(width >= HDResolutionCutOff)
		{
			if(ReferenceMenuBackground)
			{
				backgroundAtlas = Resources.Load("Menu/SRC/HD/" + MenuBackgroundName + "_HD", typeof(GameObject)) as GameObject;
			}
			if(ReferenceMenuAtlas)
			{
				menuAtlas = Resources.Load("Menu/SRC/HD/" + MenuAtlasName + "_HD", typeof(GameObject)) as GameObject;
			}
			if(ReferenceAreasAtlas)
			{
				areasAtlas = Resources.Load("Menu/SRC/HD/Areas/" + AreasAtlasName + "_HD", typeof(GameObject)) as GameObject;
			}
			if(ReferenceFontLarge)
			{
				fontLarge = Resources.Load("Fonts/SRC/HD/" + FontLargeName + "_HD") as GameObject;
			}
			if(ReferenceFontSmall)
			{
				fontSmall = Resources.Load("Fonts/SRC/HD/" + FontSmallName + "_HD") as GameObject;
			}
		}
		else
		{
			if(ReferenceMenuBackground)
			{
				backgroundAtlas = Resources.Load("Menu/SRC/SD/" + MenuBackgroundName + "_SD", typeof(GameObject)) as GameObject;
			}
			if(ReferenceMenuAtlas)
			{
				menuAtlas = Resources.Load("Menu/SRC/SD/" + MenuAtlasName + "_SD", typeof(GameObject)) as GameObject;
			}
			if(ReferenceAreasAtlas)
			{
				areasAtlas = Resources.Load("Menu/SRC/SD/Areas/" + AreasAtlasName + "_SD", typeof(GameObject)) as GameObject;
			}
			if(ReferenceFontLarge)
			{
				fontLarge = Resources.Load("Fonts/SRC/SD/" + FontLargeName + "_SD") as GameObject;
			}
			if(ReferenceFontSmall)
			{
				fontSmall = Resources.Load("Fonts/SRC/SD/" + FontSmallName + "_SD") as GameObject;
			}
		}
		
		// An assigned reference needs its prefab to exist at the built path, because the loaded
		// object is dereferenced directly here.
		if(ReferenceMenuBackground)
		{
			ReferenceMenuBackground.replacement = backgroundAtlas.GetComponent<UIAtlas>();
		}
		if(ReferenceMenuAtlas)
		{
			ReferenceMenuAtlas.replacement = menuAtlas.GetComponent<UIAtlas>();
		}
		if(ReferenceAreasAtlas)
		{
			ReferenceAreasAtlas.replacement = areasAtlas.GetComponent<UIAtlas>();
		}
		if(ReferenceFontLarge)
		{
			ReferenceFontLarge.replacement = fontLarge.GetComponent<UIFont>();
		}
		if(ReferenceFontSmall)
		{
			ReferenceFontSmall.replacement = fontSmall.GetComponent<UIFont>();
		}
	}
}
