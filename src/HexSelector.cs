/*
 * Turns map clicks into hex selection. MapClick intersects the pointer ray with a ground plane and
 * finds the hex under it. It then either offers that hex to the active card (MouseMode 1) or
 * selects it, fills the tile info window and marks it. SelectedHex, SelectedHexPosition,
 * ActiveCard and MouseMode are shared with the tap handler and the card classes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using HoneyFramework;

public class HexSelector : MonoBehaviour {
	
	public int MouseMode;//0 = normal, 1 = card

	Plane plane = new Plane(Vector3.up, Vector3.zero);//used to select hex transform

	public Hex SelectedHex;
	public Vector3i SelectedHexPosition;
	public GameObject ActiveCard;
	public PlayerManager PlayerList;
	public GameObject TileInfo;
	public GameObject CardInfo;

	public GameObject SelectionParticles;
	
	public float speed = 1.0f;
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Clears the marker by SelectedHexPosition, so it must run before that position is replaced.
	/// Before any hex has been selected, it does nothing.
	/// </summary>
	public void RemoveSelectionMarker()
	{
		if (SelectedHex != null)
		{
			HexMarkers.ClearMarkerLayer(SelectedHexPosition, HexMarkers.Layer.Friendly);
		}
	}

	public void ShowSelectionMarker()
	{
		if (SelectedHex != null)
		{
			// Unowned hexes (owner -1) get grey, because HSVToRGB(0, 0, 0.8) has no saturation and
			// returns 0.8 on every channel. Owned hexes use the owner's PlayerColor, indexed by
			// owner ID.
			if (SelectedHex.owner == -1)
				HexMarkers.instance.SetMarkerType(SelectedHexPosition, HexMarkers.Layer.Friendly, 0.0f, 1, UtilsColor.HSVToRGB(0.0f, 0.0f, 0.8f));
			else
				HexMarkers.instance.SetMarkerType(SelectedHexPosition, HexMarkers.Layer.Friendly, 0.0f, 1, PlayerList.Players[(int)SelectedHex.owner].PlayerColor);
		}
	}

	public void MapClick (Lean.LeanFinger finger) {
		// Clicks are ignored until the world reports Ready.
		if (World.GetInstance() != null && World.GetInstance().status == World.Status.Ready) {
			GetComponentInChildren<AudioSource>().Play();
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			float enter = 100.0f;
			
			// The plane is y = 0 and faces up, so a ray parallel to it or pointing away misses and
			// only logs a warning.
			if (plane.Raycast (ray, out enter))//detects mouseclicks on the map plane and gets the world coordinates (in Vector3)
			{
				Vector3 hitPoint = ray.GetPoint(enter);
				
				hitPoint -= World.instance.transform.position; // get x,y hexcoordinate position instead of world x,z position
				Vector2 hexpos = VectorUtils.Vector3To2D (hitPoint);
				Vector3i hexcoordinates = HexCoordinates.GetHexCoordAt (hexpos);
				
				if (World.GetInstance().hexes.ContainsKey(hexcoordinates))
				{
					Hex h = World.GetInstance().hexes[hexcoordinates];
					// In card mode, the hex is recorded and passed to OnTargetSelect only when the
					// active player can pay all three costs. Either way the card is then
					// deselected and both info windows are hidden, so a failed target cancels the
					// card.
					if (MouseMode == 1)
					{						
						if (PlayerList.ActivePlayer.ActionPoints >= ActiveCard.GetComponent<CardTemplate>().ActionPointCost && PlayerList.ActivePlayer.MilitaryPower >= ActiveCard.GetComponent<CardTemplate>().ManpowerCost && PlayerList.ActivePlayer.Money >= ActiveCard.GetComponent<CardTemplate>().GoldCost)
						{
							SelectedHex = h;
							SelectedHexPosition = hexcoordinates;
							ActiveCard.GetComponent<CardTemplate>().OnTargetSelect(PlayerList.ActivePlayer);
						}
						if (ActiveCard)
						{
							ActiveCard.GetComponent<CardTemplate>().Deselect(PlayerList.ActivePlayer);
						} 
						TileInfo.GetComponent<UIWindow>().Hide ();
						CardInfo.GetComponent<UIWindow>().Hide ();
					}
					else
					{
						// The old marker must go before SelectedHexPosition changes, since
						// clearing looks it up by that position.
						RemoveSelectionMarker();

						SelectedHex = h;
						SelectedHexPosition = hexcoordinates;

						TileInfo.GetComponent<UIWindow>().Show();
						// Uses the terrain source name without its last three characters.
						String tileText = h.terrainType.source.GetName().Remove(h.terrainType.source.GetName().Length - 3);
						if (h.HasCity){
							tileText = tileText + "\nCity";
						}
						if (h.HasBuilding){
							tileText = tileText + "\nBuilding";					
						}
						if (h.HasRoad){
							tileText = tileText + "\nRoad";					
						}
						// For an owned hex, the text adds the owner's name and whether the active
						// player is at war with them, read from AtWar indexed by owner ID.
						if (h.owner != -1)
						{
							tileText = tileText + "\n" + PlayerList.Players[(int)h.owner].Name;
							if (PlayerList.ActivePlayer.AtWar[(int)h.owner])
							{
								tileText = tileText + "\nAt War";
							}
							else
							{
								tileText = tileText + "\nAt Peace";								
							}
						}
						else
						{
							tileText = tileText + "\nNeutral";
						}
						// Writes into the first Text and the first RawImage found under TileInfo,
						// so the window's child order decides which widgets receive them.
						TileInfo.GetComponentsInChildren<Text>()[0].text = tileText;
						TileInfo.GetComponentsInChildren<RawImage>()[0].texture = h.terrainType.diffuse;
						ShowSelectionMarker();

						// A pooled effect is placed 0.1 units above hitPoint.
						GameObject particleEffect = CFX_SpawnSystem.GetNextObject(SelectionParticles, true);
						particleEffect.transform.position = hitPoint + new Vector3(0.0f, 0.1f, 0.0f);
						particleEffect.GetComponent<ParticleSystem>().Play();
					}
				}
			}
			else
			{
				Debug.LogWarning("click outside world? e.g. horizontal");
			}
		}
	}

}
