/*
 * Base Unity component for a playable card on a hex map. It builds the card's face from a prefab
 * and turns a hex selection into a list of target positions according to PlayType, which it hands
 * to the casting player. It also moves finished cards to the discard pile or reserves, or destroys
 * them. Awake caches scene objects by name, so Select, Deselect and the other UI methods need it
 * to have run first. For the active player, Discard, Store and Destroy only set flags and a short
 * timer, and Update performs the move when the timer expires. UpdateBorders rewrites every
 * player's hex dictionaries around a hex whose owner changed and redraws border markers through
 * UpdateBorderMarkers.
 */
using System.Collections.Generic;
using HoneyFramework;
using System;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Inspector-set data (costs, play type, art) sits beside hidden runtime flags (Active, IsPlayed,
/// the ToBe* flags) that Select, Deselect, Discard, Store, Destroy and Update set and clear.
/// </summary>
public class CardTemplate : MonoBehaviour {
	public string CardName = "";
	public int Category = -1;
	[HideInInspector]
	public bool Playable = true;
	protected HexSelector WorldHexSelector;
	public PlayerManager PlayerList;
	/// <summary>
	/// The per-target costs are shown on the card face next to the flat costs by SetupVisuals, for
	/// example "3 + 1X".
	/// </summary>
	public int ActionPointCost, ManpowerCost, ManpowerCostPerTarget, GoldCost, GoldCostPerTarget;
	protected GameObject VisualCard;
	[HideInInspector]
	public bool Active = false;
	[HideInInspector]
	public  List<Vector3i> TargetPosition;
	public  int NumberOfFreeCards;
	public  int NumberInDeck = 1;
	[HideInInspector]
	public int TempNumberInDeck = 1;

	public int PlayType; //0 = auto no target, 1 = selected target plus random extras, 2 = all valid targets shuffled, 3 = random targets
	/// <summary>
	/// Used by PlayType 3 as the cap on randomly drawn targets, and by PlayType 1 as the number of
	/// extra targets added after the selected hex.
	/// </summary>
	public int NumberOfRandomTargets;
	[HideInInspector]
	public bool IsPlayed = false;

	[HideInInspector]
	public  float PlayTime = 0.0f;
	[HideInInspector]
	public  bool ToBeDiscarded = false;
	[HideInInspector]
	public  bool ToBeDestroyed = false;
	[HideInInspector]
	public  bool ToBeStored = false;
	[HideInInspector]
	public  Player PlayedByPlayer;
	public string Description, CardDescriptionTop, CardDescriptionBottom;
	protected GameObject CardInfo, CardActions, TileInfo;
	[HideInInspector]
	public GameObject TargetParticles;
	public GameObject TargetParticlesDesktop;
	public GameObject TargetParticlesMobile;
	[HideInInspector]
	public  List<Hex> ValidTargets = new List<Hex>();
	[HideInInspector]
	public List<Hex> ValidTargets2 = new List<Hex>();
	[HideInInspector]
	public GameObject CardPlayParticles;
	public GameObject CardPlayParticlesDesktop;
	public GameObject CardPlayParticlesMobile;
	public Sprite CardImage;
	public Color CardColor;
	public AudioClip PlaySound;
	public bool DestroyOnPlay;
	public bool IsCivilian, IsMilitary, IsBuilding, IsWarCard, IsPeaceCard;
	public int ReplacedCardNationID = -1;
	public GameObject ReplacedCard;
	public GameObject Building;
	public GameObject GameMessage;

	public Globals Globals;

	void Start () {
		
	}

	/// <summary>
	/// Caches UI and manager objects by their scene names. HexSelector and Globals must exist,
	/// because GetComponent is called directly on the result of Find.
	/// </summary>
	void Awake () {
		TempNumberInDeck = NumberInDeck;
		// PlayerManager is optional here; if it is absent, PlayerList keeps whatever was assigned
		// in the inspector.
		if (GameObject.Find ("PlayerManager")) {
			PlayerList = GameObject.Find ("PlayerManager").GetComponent<PlayerManager> ();
		}
		WorldHexSelector = GameObject.Find ("HexSelector").GetComponent<HexSelector> ();
		CardInfo = GameObject.Find ("CardDescription");
		CardActions = GameObject.Find ("CardActions");
		TileInfo = GameObject.Find ("TileInfo");
		GameMessage = GameObject.Find ("GameMessage");
		Globals = GameObject.Find ("Globals").GetComponent<Globals> ();
		// Quality level 0 selects the mobile particle prefabs, and any higher level selects the
		// desktop ones.
		if (QualitySettings.GetQualityLevel () == 0) {
			TargetParticles = TargetParticlesMobile;
		} else {
			TargetParticles = TargetParticlesDesktop;
		}
		if (QualitySettings.GetQualityLevel () == 0) {
			CardPlayParticles = CardPlayParticlesMobile;
		} else {
			CardPlayParticles = CardPlayParticlesDesktop;
		}
	}

	/// <summary>
	/// Finishes a delayed Discard, Store or Destroy once PlayTime reaches zero, playing the
	/// card-play particle first.
	/// </summary>
	void Update () {
		if (IsPlayed) {
			PlayTime -= Time.deltaTime;
			if (PlayTime <= 0.0f) {
				GameObject Particle = CFX_SpawnSystem.GetNextObject(CardPlayParticles,true);
				// The particle spawns 0.675 * 2 = 1.35 units to the right of the card's world
				// position.
				Particle.transform.position = this.transform.position + Vector3.right * 0.675f * 2;
				Particle.GetComponent<ParticleSystem>().Play();
				// Object.Destroy takes effect at the end of the frame, so the transform and flag
				// resets below still run on this object.
				if (ToBeDestroyed) {
					Destroy(this.gameObject);
				} else if (ToBeDiscarded) {
					this.transform.SetParent(PlayedByPlayer.Discard.transform);
				} else if (ToBeStored) {
					this.transform.SetParent(PlayedByPlayer.Reserves.transform);
				}
				// Same resting pose that Discard and Store apply directly for inactive players:
				// identity rotation, a fixed local position under the new parent, then a 180
				// degree flip about the left axis.
				this.transform.rotation = Quaternion.identity;
				this.transform.localPosition = new Vector3(-8.65f, 1.675f , 0);
				this.transform.Rotate(Vector3.left, 180.0f);
				// Clearing every flag stops Update from acting again until the next Discard, Store
				// or Destroy sets the timer.
				IsPlayed = false;
				ToBeDestroyed = false;
				ToBeDiscarded = false;
				ToBeStored = false;
			}
		}
	}
	/// <summary>
	/// Loads "VisualCardTemplate" from Resources, parents it under this card at zero local position
	/// and unit scale, and fills in its text, cost circles, image and colour. Available and
	/// NotAvailable use the VisualCard it creates.
	/// </summary>
	public void SetupVisuals() {
		VisualCard = Instantiate (Resources.Load<GameObject> ("VisualCardTemplate"));
		VisualCard.transform.SetParent (this.transform);
		VisualCard.transform.localPosition = Vector3.zero;
		VisualCard.transform.localScale = Vector3.one;
		VisualCard.name = "Visual";
		// Assumes the first three Text components under the template's first child are, in order,
		// the name, the action point cost and the top description.
		Text[] TemplateCardText = VisualCard.transform.GetChild (0).GetComponentsInChildren<Text> ();
		TemplateCardText [0].text = CardName;
		TemplateCardText [1].text = ActionPointCost.ToString ();
		// Replaces each literal backslash-n pair of characters (not a real newline) with a run of
		// spaces.
		TemplateCardText [2].text = CardDescriptionTop.Replace("\\n","                                                  ");
		// Counts the cost circles already shown so that the manpower circle can be stacked below
		// the gold one.
		int NextCircleID = 0;
		if (GoldCost > 0 || GoldCostPerTarget > 0) {
			GameObject GoldCircle = VisualCard.transform.GetChild (0).FindChild ("Canvas").FindChild ("CardGoldCost").gameObject;
			GoldCircle.transform.GetChild(0).gameObject.SetActive(true);
			// Text format: both costs give "3 + 1X", a flat cost alone gives "3", and a per-target
			// cost alone gives "1x".
			if (GoldCost > 0 && GoldCostPerTarget > 0) {
				GoldCircle.GetComponentInChildren<Text> ().text = GoldCost.ToString () + " + " + GoldCostPerTarget.ToString () + "X";
			} else if (GoldCost > 0) {
				GoldCircle.GetComponentInChildren<Text> ().text = GoldCost.ToString ();
			} else if (GoldCostPerTarget > 0) {
				GoldCircle.GetComponentInChildren<Text> ().text = GoldCostPerTarget.ToString () + "x";
			}
			NextCircleID++;
		}
		if (ManpowerCost > 0 || ManpowerCostPerTarget > 0) {
			GameObject MPCircle = VisualCard.transform.GetChild (0).FindChild ("Canvas").FindChild ("CardMPCost").gameObject;
			MPCircle.transform.GetChild(0).gameObject.SetActive(true);
			if (ManpowerCost > 0 && ManpowerCostPerTarget > 0) {
				MPCircle.GetComponentInChildren<Text> ().text = ManpowerCost.ToString () + " + " + ManpowerCostPerTarget.ToString () + "X";
			} else if (ManpowerCost > 0) {
				MPCircle.GetComponentInChildren<Text> ().text = ManpowerCost.ToString ();
			} else if (ManpowerCostPerTarget > 0) {
				MPCircle.GetComponentInChildren<Text> ().text = ManpowerCostPerTarget.ToString () + "x";
			}
			// With a gold circle shown, NextCircleID is 1 and the manpower circle sits at local y
			// = 26 + 40 = 66; without one it stays at y = 26.
			MPCircle.transform.GetChild (0).localPosition = new Vector3 (42f, 26+40*NextCircleID, 0f);
			NextCircleID++;
		}
		VisualCard.transform.GetChild (0).FindChild ("Canvas").FindChild ("CardImage").GetComponent<Image> ().sprite = CardImage;
		VisualCard.transform.GetChild (0).FindChild ("Canvas").FindChild ("Front").GetComponent<Image> ().color = CardColor;
	}
	/// <summary>
	/// Only enters selection mode through Select and returns the constant 2; no target is chosen
	/// here.
	/// </summary>
	public int Play(Player CastingPlayer) {
		Select (CastingPlayer);
		return 2;	
	}
	//Target check
	public virtual void OnTargetSelect(Player CastingPlayer) {
		List<Vector3i> CardTargets = new List<Vector3i>();
		// PlayType 3 shuffles ValidTargets in place and takes the first min(N, count). For
		// example, 5 valid hexes with N = 2 give two random positions. With no valid targets or N
		// = 0, none of the later PlayType checks match, so control reaches the final else and the
		// card is not played.
		if (PlayType == 3 && ValidTargets.Count > 0 && NumberOfRandomTargets > 0) {
			MasterUtility.ShuffleList (ValidTargets);
			for (int i = 0; i < Mathf.Min(NumberOfRandomTargets, ValidTargets.Count); i++) {
				CardTargets.Add (ValidTargets [i].position);
			}
			CastingPlayer.PlayOnTarget (this.gameObject, CardTargets);
			Deselect (CastingPlayer);
		} else if (PlayType == 2) { //All available targets in random order
			// With no targets the card is not played.
			if (ValidTargets.Count > 0) {
				foreach (Hex TargetHex in ValidTargets) {
					CardTargets.Add (TargetHex.position);
				}
				// The positions are shuffled after copying, so the order passed on is random while
				// ValidTargets itself keeps its order.
				MasterUtility.ShuffleList (CardTargets);
				CastingPlayer.PlayOnTarget (this.gameObject, CardTargets);
			}
			Deselect (CastingPlayer);
		} else if (PlayType == 1) { //Explicitly targeted compnent, random extras
			// The selected hex always comes first, but the card is played only if that hex matches
			// an entry in ValidTargets.
			CardTargets.Add (WorldHexSelector.SelectedHexPosition);
			foreach (Hex TargetHex in ValidTargets) {
				if (TargetHex.position == WorldHexSelector.SelectedHexPosition) {
					// Removing the selected hex from the extras pool keeps it from also being
					// drawn as a random extra. For example, a pool of 4 containing it, with N = 2,
					// yields the selected hex plus 2 others.
					ValidTargets2.Remove (TargetHex);
					if (ValidTargets2.Count > 0 && NumberOfRandomTargets > 0) {
						MasterUtility.ShuffleList (ValidTargets2);
						for (int i = 0; i < Mathf.Min(ValidTargets2.Count, NumberOfRandomTargets); i++) {
							CardTargets.Add (ValidTargets2 [i].position);
						}
					}
					CastingPlayer.PlayOnTarget (this.gameObject,CardTargets);
					Deselect (CastingPlayer);
					// Returning here skips the Deselect after the loop, which runs only when the
					// selected hex was not a valid target.
					return;
				}
			}
			Deselect (CastingPlayer);
		} else if (PlayType == 0) {
			// PlayType 0 passes an empty target list.
			CastingPlayer.PlayOnTarget (this.gameObject, CardTargets);
			Deselect (CastingPlayer);
		} else {
			Debug.Log ("FIX UP CARD TEMPLATE: " + this.name);
			Deselect (CastingPlayer);
		}
	}

	/// <summary>
	/// Default for cards with no effect of their own; it accepts any target and returns true.
	/// </summary>
	public virtual bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position) {
		return true;
	}

	/// <summary>
	/// Default AI score of -1 for cards that do not override it.
	/// </summary>
	public virtual int AIEvaluate(Player CastingPlayer) {
		return -1;
	}

	/// <summary>
	/// Counts the HexNeighbors.neighbours offsets from HexPos that exist in the world's hex
	/// dictionary and are owned by OwnerID. Positions off the map are skipped, not counted.
	/// </summary>
	public int GetNumberOfOwnedNeighbours (Vector3i HexPos, int OwnerID) {
		int NumFound = 0;
		foreach (Vector3i Step in HexNeighbors.neighbours) {
			Vector3i NewPos = HexPos + Step;
			if (World.GetInstance ().hexes.ContainsKey(NewPos) && World.GetInstance ().hexes[NewPos].owner == OwnerID) {
				NumFound++;
			}
		}
		return NumFound;
	}

	/// <summary>
	/// Counts unowned neighbours plus neighbours owned by a player that OwnerID's AtWar array marks
	/// as at war. OwnerID must be a valid index into PlayerList.Players.
	/// </summary>
	public int GetNumberOfEnemyNeighbours (Vector3i HexPos, int OwnerID) {
		int NumFound = 0;
		foreach (Vector3i Step in HexNeighbors.neighbours) {
			Vector3i NewPos = HexPos + Step;
			if (World.GetInstance ().hexes.ContainsKey(NewPos)) {
				if (World.GetInstance ().hexes [NewPos].owner == -1) {
					NumFound++;
				} else if (World.GetInstance ().hexes [NewPos].owner != OwnerID && PlayerList.Players[OwnerID].AtWar[(int)World.GetInstance ().hexes [NewPos].owner]) {
					NumFound++;
				} 
			}
		}
		return NumFound;
	}

	/// <summary>
	/// Counts neighbours whose owner is -1, meaning unowned.
	/// </summary>
	public int GetNumberOfNeutralNeighbours (Vector3i HexPos, int OwnerID) {
		int NumFound = 0;
		foreach (Vector3i Step in HexNeighbors.neighbours) {
			Vector3i NewPos = HexPos + Step;
			if (World.GetInstance ().hexes.ContainsKey(NewPos) && World.GetInstance ().hexes[NewPos].owner == -1) {
				NumFound++;
			}
		}
		return NumFound;
	}

	/// <summary>
	/// Counts neighbours whose terrain source is a sea type.
	/// </summary>
	public int GetNumberOfWaterNeighbours (Vector3i HexPos) {
		int NumFound = 0;
		foreach (Vector3i Step in HexNeighbors.neighbours) {
			Vector3i NewPos = HexPos + Step;
			if (World.GetInstance ().hexes.ContainsKey(NewPos) && World.GetInstance ().hexes[NewPos].terrainType.source.seaType) {
				NumFound++;
			}
		}
		return NumFound;
	}

	/// <summary>
	/// Only hexes with a city, a fort or mountain terrain are restricted. Such a hex cannot be
	/// conquered while any same-owner neighbour is an ordinary land hex (no fort, not sea, not
	/// mountain); every other hex returns true. Each neighbour position is looked up directly, so
	/// it must exist in the world's hex dictionary.
	/// </summary>
	public bool MayBeConquered(Hex tHex, int PlayerID) {
		if (tHex.HasCity || tHex.HasFort || tHex.terrainType.source.typeList.Contains (MHTerrain.Type.Mountains)) {
			foreach (Vector3i Step in HexNeighbors.neighbours) {
				Vector3i NewPos = tHex.position + Step;
				Hex NewHex = World.GetInstance ().hexes[NewPos];
				if (NewHex.owner == tHex.owner && !NewHex.HasFort && !NewHex.terrainType.source.seaType && !NewHex.terrainType.source.typeList.Contains (MHTerrain.Type.Mountains)) {
					return false;
				}
			}
		} 
		return  true;
	}
	/// <summary>
	/// For the active player, the card is deselected and the 0.2 second timer is started, so Update
	/// moves it to the discard pile after the play particle. Other players' cards move immediately,
	/// with no particle.
	/// </summary>
	public void Discard(Player CastingPlayer) {
		PlayedByPlayer = CastingPlayer;
		if (CastingPlayer == PlayerList.ActivePlayer) {
			Deselect (CastingPlayer);
			IsPlayed = true;
			ToBeDiscarded = true;
			PlayTime = 0.2f;
		} else {
			this.transform.SetParent(PlayedByPlayer.Discard.transform);
			this.transform.rotation = Quaternion.identity;
			this.transform.localPosition = new Vector3(-8.65f, 1.675f , 0);
			this.transform.Rotate(Vector3.left, 180.0f);
		}
	}

	/// <summary>
	/// Same two paths as Discard, but the destination is the player's Reserves.
	/// </summary>
	public void Store(Player CastingPlayer) {
		PlayedByPlayer = CastingPlayer;
		if (CastingPlayer == PlayerList.ActivePlayer) {
			Deselect (CastingPlayer);
			IsPlayed = true;
			ToBeStored = true;
			PlayTime = 0.2f;
		} else {
			this.transform.SetParent(PlayedByPlayer.Reserves.transform);
			this.transform.rotation = Quaternion.identity;
			this.transform.localPosition = new Vector3(-8.65f, 1.675f , 0);
			this.transform.Rotate(Vector3.left, 180.0f);
		}
	}
	/// <summary>
	/// Within this overload, Destroy(this.gameObject) resolves to UnityEngine.Object.Destroy
	/// because its argument is a GameObject, not a Player. For the active player, Update destroys
	/// the card once the timer expires.
	/// </summary>
	public void Destroy(Player CastingPlayer) {
		PlayedByPlayer = CastingPlayer;
		if (CastingPlayer == PlayerList.ActivePlayer) {
			Deselect (CastingPlayer);
			IsPlayed = true;
			ToBeDestroyed = true;
			PlayTime = 0.2f;
		} else {
			Destroy (this.gameObject);
		}
	}

	/// <summary>
	/// Registers this card as the hex selector's active card in mouse mode 1 and shows the card
	/// description and action windows while hiding the tile info window.
	/// </summary>
	public virtual void Select(Player CastingPlayer) {
		WorldHexSelector.ActiveCard = this.gameObject;
		WorldHexSelector.MouseMode = 1;
		Active = true;
		CardInfo.GetComponent<UIWindow> ().Show ();
		CardInfo.GetComponentInChildren<Text> ().text = Description;
		CardActions.GetComponent<UIWindow> ().Show ();
		TileInfo.GetComponent<UIWindow> ().Hide ();
	}
	/// <summary>
	/// UI and marker resets happen only when CastingPlayer.IsActive. Each valid target's Friendly
	/// marker is set back to type 0 in white (HSV 1, 0, 1).
	/// </summary>
	public void Deselect(Player CastingPlayer) {
		if (CastingPlayer.IsActive) {
			WorldHexSelector.ActiveCard = null;
			WorldHexSelector.MouseMode = 0;
			Active = false;
			CardInfo.GetComponent<UIWindow> ().Hide ();
			CardInfo.GetComponentInChildren<Text> ().text = "N/A";
			
			CardActions.GetComponent<UIWindow> ().Hide ();
			if (ValidTargets.Count > 0) {
				foreach (Hex TargetHex in ValidTargets) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Friendly, 0.0f, 0, UtilsColor.HSVToRGB (1.0f,0.0f,1.0f));
				}
			}
		}
		// Cleared for every caller, active or not, so no stale targets carry over into the next
		// selection.
		ValidTargets.Clear ();
	}

	/// <summary>
	/// The overlay is touched only when the state changes. VisualCard must already exist, so
	/// SetupVisuals has to run first.
	/// </summary>
	public void Available() {
		if (!Playable) {
			VisualCard.transform.GetChild (0).FindChild ("Canvas").FindChild ("Invalid").GetComponent<Image> ().enabled = false;
		} 
		Playable = true;
	}
	public void NotAvailable() {
		if (Playable) {
			VisualCard.transform.GetChild (0).FindChild ("Canvas").FindChild ("Invalid").GetComponent<Image> ().enabled = true;
		}
		Playable = false;
	}
	/// <summary>
	/// Works from TargetHex.owner as it currently stands, so the new owner must already be set. It
	/// clears the hex from every player, re-registers it and its features under the owner, then
	/// recomputes border sets and markers for the hex and each neighbour.
	/// </summary>
	public void UpdateBorders(Hex TargetHex) {
		//for each player remove pos
		foreach (Player BorderPlayer in PlayerList.Players) {
			// Removing the position from all six dictionaries of every player leaves it listed
			// under at most the new owner afterwards, and lets the Add calls below run without
			// duplicate-key exceptions.
			if (BorderPlayer.InsideBorderHexes.ContainsKey(TargetHex.position)) {
				BorderPlayer.InsideBorderHexes.Remove (TargetHex.position);
			}
			if (BorderPlayer.OutsideBorderHexes.ContainsKey (TargetHex.position)) {
				BorderPlayer.OutsideBorderHexes.Remove (TargetHex.position);
			}
			if (BorderPlayer.ControlledHexes.ContainsKey (TargetHex.position)) {
				BorderPlayer.ControlledHexes.Remove (TargetHex.position);
			}
			if (BorderPlayer.Cities.ContainsKey (TargetHex.position)) {
				BorderPlayer.Cities.Remove (TargetHex.position);
			}
			if (BorderPlayer.Buildings.ContainsKey (TargetHex.position)) {
				BorderPlayer.Buildings.Remove (TargetHex.position);
			}
			if (BorderPlayer.Roads.ContainsKey (TargetHex.position)) {
				BorderPlayer.Roads.Remove (TargetHex.position);
			}
		}
		//remove relevant borders
		//update player data
		Vector3i CurHexPos = TargetHex.position;
		// A hex that becomes unowned only leaves the sets above; the borders around it are
		// recalculated below as for any other hex, and UpdateBorderMarkers clears its own marker.
		if (TargetHex.owner != -1) {
			// Cards attached to the hex go to the new owner's discard pile.
			foreach (GameObject Card in TargetHex.ConnectedCards) {
				Card.transform.SetParent (PlayerList.Players [(int)TargetHex.owner].Discard.transform);
			}
			PlayerList.Players [(int)TargetHex.owner].ControlledHexes.Add (TargetHex.position, TargetHex);
			if (TargetHex.HasCity) {
				// The capture message stays up for 5 seconds.
				GameMessage.GetComponent<GameMessage>().ShowMsg(TargetHex.WorldObject.GetComponent<City>().Name+" was captured by "+PlayerList.Players [(int)TargetHex.owner].Name+"!",5.0f);
				PlayerList.Players [(int)TargetHex.owner].Cities.Add (TargetHex.position, TargetHex);
				TargetHex.WorldObject.GetComponent<City> ().Owner = PlayerList.Players [(int)TargetHex.owner];
				TargetHex.WorldObject.transform.FindChild ("Canvas").transform.FindChild ("CityLabel").GetComponent<Image> ().color = PlayerList.Players [(int)TargetHex.owner].PlayerColor;
				// Retaking one's own capital shows the capital indicator, clears HasLostCapital
				// and removes that player from every other player's ControlledCapitals.
				if (TargetHex.CapitalForPlayer == TargetHex.owner) {
					TargetHex.WorldObject.transform.FindChild ("Canvas").transform.FindChild ("CityCapitalIndicator").gameObject.SetActive (true);
					if (TargetHex.CapitalForPlayer != -1) {
						PlayerList.Players [(int)TargetHex.CapitalForPlayer].HasLostCapital = false;
						foreach (Player checkPlayer in PlayerList.Players) {
							if (checkPlayer.ControlledCapitals.Contains (PlayerList.Players [(int)TargetHex.owner])) {
								checkPlayer.ControlledCapitals.Remove (PlayerList.Players [(int)TargetHex.owner]);
							}
						}
					}

				} else { 
					TargetHex.WorldObject.transform.FindChild ("Canvas").transform.FindChild ("CityCapitalIndicator").gameObject.SetActive (false);
					// Capturing someone else's capital marks that player as having lost it and
					// records the capture on the new owner alone.
					if (TargetHex.CapitalForPlayer != -1) {
						PlayerList.Players [(int)TargetHex.CapitalForPlayer].HasLostCapital = true;
						foreach (Player checkPlayer in PlayerList.Players) {
							checkPlayer.ControlledCapitals.Remove (PlayerList.Players [(int)TargetHex.CapitalForPlayer]);
						}
						PlayerList.Players [(int)TargetHex.owner].ControlledCapitals.Add (PlayerList.Players [(int)TargetHex.CapitalForPlayer]);
					}
				}
			}
			if (TargetHex.HasBuilding) {
				PlayerList.Players [(int)TargetHex.owner].Buildings.Add (TargetHex.position, TargetHex);
			}
			if (TargetHex.HasRoad) {
				PlayerList.Players [(int)TargetHex.owner].Roads.Add (TargetHex.position, TargetHex);
			}
		}
		// PosArray stores, in ascending order, the direction indices (positions in
		// neighbours_ordered) of neighbours with the same owner. For example, same-owner
		// neighbours in directions 0, 2 and 3 give [0, 2, 3] with NumFriendlyAtPos = 3.
		int NumForeign = 0;
		int NumFriendlyAtPos = 0;
		int PosCounter = 0;
		int[] PosArray = new int[7];
		PosArray [0] = 0;
		//Sets the border that our owned tile has, if it's owned by another player then their inner border needs to have it as well
		foreach (Vector3i Step in HexNeighbors.neighbours_ordered) {
			Vector3i NewPos = CurHexPos + Step;
			if (World.GetInstance ().hexes.ContainsKey(NewPos)) {
				Hex CurHex = World.GetInstance ().hexes [NewPos];
				//remove from all players
				foreach (Player BorderPlayer in PlayerList.Players) {
					if (BorderPlayer.InsideBorderHexes.ContainsKey(NewPos)) {
						BorderPlayer.InsideBorderHexes.Remove (NewPos);
					}
					if (BorderPlayer.OutsideBorderHexes.ContainsKey(NewPos)) {
						BorderPlayer.OutsideBorderHexes.Remove (NewPos);
					}
				}
				// NumForeign counts neighbours with a different owner than TargetHex; a nonzero
				// count makes TargetHex an inside-border hex.
				if (CurHex.owner != TargetHex.owner) {//compare current position with original position
					NumForeign++;
					// A foreign-owned neighbour gains TargetHex as an outside-border hex; unowned
					// neighbours record nothing.
					if (CurHex.owner != -1) {
						if (!PlayerList.Players [(int)CurHex.owner].OutsideBorderHexes.ContainsKey (TargetHex.position)) {
							PlayerList.Players [(int)CurHex.owner].OutsideBorderHexes.Add (TargetHex.position, TargetHex);
						}
					}
				} else {//If current position is friendly of original position, then add to list
					PosArray [NumFriendlyAtPos] = PosCounter;
					NumFriendlyAtPos++;
				}
				// Same counting as the outer loop, applied to the neighbour CurHex, so its marker
				// and inside-border membership match its new surroundings.
				int NumForeignReverse = 0;
				int NumFriendlyReverseAtPos = 0;
				int PosCounterReverse = 0;
				int[] PosArrayReverse = new int[7];
				PosArrayReverse [0] = 0;
				//now also do it for the other direction, determine friendlies around the original hex and see if they have a border with the outer player, and check if they have an inner border with the player
				foreach (Vector3i StepReverse in HexNeighbors.neighbours_ordered) {
					Vector3i NewPosReverse = NewPos + StepReverse;
					if (World.GetInstance ().hexes.ContainsKey(NewPosReverse)) {
						Hex CurHexReverse = World.GetInstance ().hexes [NewPosReverse];
						if (CurHex.owner != CurHexReverse.owner) {
							NumForeignReverse++;
							if (CurHexReverse.owner != -1) {
								if (!PlayerList.Players [(int)CurHexReverse.owner].OutsideBorderHexes.ContainsKey (NewPos)) {
									PlayerList.Players [(int)CurHexReverse.owner].OutsideBorderHexes.Add (NewPos, CurHex);
								}
							}
						} else {
							//update border for current position
							PosArrayReverse [NumFriendlyReverseAtPos] = PosCounterReverse;
							NumFriendlyReverseAtPos++;
						}
					}
					// The counter advances even for positions off the map, so the stored indices
					// stay aligned with the directions in neighbours_ordered.
					PosCounterReverse++;
				}
				UpdateBorderMarkers (CurHex, PosArrayReverse, NumFriendlyReverseAtPos);
				if (CurHex.owner != -1) {
					if (NumForeignReverse > 0) {
						// This Add cannot hit a duplicate key, because NewPos was removed from
						// every player just above.
						PlayerList.Players [(int)CurHex.owner].InsideBorderHexes.Add (NewPos, CurHex);
					}
				}
			}
			// Incremented outside the ContainsKey check for the same alignment reason as
			// PosCounterReverse.
			PosCounter++;
		}
		// Runs after all neighbours are processed, so TargetHex's marker reflects the final
		// counts.
		UpdateBorderMarkers (TargetHex, PosArray, NumFriendlyAtPos);
		if (NumForeign > 0 && TargetHex.owner != -1) {
			PlayerList.Players [(int)TargetHex.owner].InsideBorderHexes.Add (TargetHex.position, TargetHex);
		}
	}
	/// <summary>
	/// Chooses a border marker type, and a value in sixths, from the sorted direction indices of
	/// same-owner neighbours. An unowned hex gets type 0 in white. A pattern that matches none of
	/// the listed cases leaves the marker unchanged.
	/// </summary>
	public void UpdateBorderMarkers(Hex TargetHex,int[] adj_friendly,int num_adj_friendly){
		//based on number of friendlies around
		if (TargetHex.owner == -1) {
			HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, 0.0f, 0, new Color (1.0f, 1.0f, 1.0f));
		} else {
			// No same-owner neighbour gives type 40 and all six give type 53, both at 0. A single
			// one gives type 41 at index/6; for example, a neighbour in direction 2 gives 2/6.
			if (num_adj_friendly == 0) {
				HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, 0.0f, 40, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
			} else if (num_adj_friendly == 6) {
				HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, 0.0f, 53, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
			} else if (num_adj_friendly == 1) {
				//6x41
				HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)(adj_friendly [0]) / 6.0f, 41, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
			} else if (num_adj_friendly == 2) {
				//15x42
				//15x43
				//15x44
				if (adj_friendly [0] == 0 && adj_friendly [1] == 1) {
					// Two same-owner neighbours: pairs one index apart (including 0 and 5) use
					// type 42, pairs two apart use 43 and pairs three apart use 44. For example,
					// [1, 3] gives 43 at 1/6, and [0, 4] counts as the wrapped pair (4, 0), giving
					// 43 at 4/6.
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, 0.0f, 42, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 1 && adj_friendly [1] == 2) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)1 / 6, 42, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 2 && adj_friendly [1] == 3) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)2 / 6, 42, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 3 && adj_friendly [1] == 4) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)3 / 6, 42, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 4 && adj_friendly [1] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)4 / 6, 42, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)5 / 6, 42, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 2) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, 0.0f, 43, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 1 && adj_friendly [1] == 3) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)1 / 6, 43, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 2 && adj_friendly [1] == 4) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)2 / 6, 43, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 3 && adj_friendly [1] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)3 / 6, 43, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 4) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)4 / 6, 43, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 1 && adj_friendly [1] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)5 / 6, 43, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 3) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, 0.0f, 44, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 1 && adj_friendly [1] == 4) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)1 / 6, 44, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 2 && adj_friendly [1] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)2 / 6, 44, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 3) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)3 / 6, 44, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 1 && adj_friendly [1] == 4) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)4 / 6, 44, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 2 && adj_friendly [1] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)5 / 6, 44, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				}
			} else if (num_adj_friendly == 3) {
				//20x45
				//20x46
				//20x47
				//20x51
				if (adj_friendly [0] == 0 && adj_friendly [1] == 1 && adj_friendly [2] == 2) {
					// Three neighbours: a consecutive run uses 45, other groupings use 46 and 47,
					// and the alternating sets [1, 3, 5] and [0, 2, 4] use 51 at 0 and 1/6. The
					// value is the run's starting index after wrapping; for example, [0, 4, 5]
					// starts at 4 and gives 45 at 4/6.
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, 0.0f, 45, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 1 && adj_friendly [1] == 2 && adj_friendly [2] == 3) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)1 / 6, 45, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 2 && adj_friendly [1] == 3 && adj_friendly [2] == 4) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)2 / 6, 45, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 3 && adj_friendly [1] == 4 && adj_friendly [2] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)3 / 6, 45, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 4 && adj_friendly [2] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)4 / 6, 45, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 1 && adj_friendly [2] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)5 / 6, 45, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 2 && adj_friendly [2] == 3) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, 0.0f, 46, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 1 && adj_friendly [1] == 3 && adj_friendly [2] == 4) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)1 / 6, 46, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 2 && adj_friendly [1] == 4 && adj_friendly [2] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)2 / 6, 46, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 3 && adj_friendly [2] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)3 / 6, 46, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 1 && adj_friendly [2] == 4) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)4 / 6, 46, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 1 && adj_friendly [1] == 2 && adj_friendly [2] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)5 / 6, 46, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 1 && adj_friendly [2] == 3) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, 0.0f, 47, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 1 && adj_friendly [1] == 2 && adj_friendly [2] == 4) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)1 / 6, 47, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 2 && adj_friendly [1] == 3 && adj_friendly [2] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)2 / 6, 47, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 3 && adj_friendly [2] == 4) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)3 / 6, 47, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 1 && adj_friendly [1] == 4 && adj_friendly [2] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)4 / 6, 47, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 2 && adj_friendly [2] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)5 / 6, 47, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 1 && adj_friendly [1] == 3 && adj_friendly [2] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, 0.0f, 51, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 2 && adj_friendly [2] == 4) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)1 / 6, 51, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				}

			} else if (num_adj_friendly == 4) {
				//15x48
				//15x49
				//15x52
				if (adj_friendly [0] == 0 && adj_friendly [1] == 1 && adj_friendly [2] == 2 && adj_friendly [3] == 3) {
					// Four neighbours use 48 for a consecutive run, with 49 and 52 for the split
					// groupings. The value is again the starting index after wrapping; for
					// example, [0, 3, 4, 5] starts at 3 and gives 48 at 3/6.
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, 0.0f, 48, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 1 && adj_friendly [1] == 2 && adj_friendly [2] == 3 && adj_friendly [3] == 4) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)1 / 6, 48, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 2 && adj_friendly [1] == 3 && adj_friendly [2] == 4 && adj_friendly [3] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)2 / 6, 48, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 3 && adj_friendly [2] == 4 && adj_friendly [3] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)3 / 6, 48, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 1 && adj_friendly [2] == 4 && adj_friendly [3] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)4 / 6, 48, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 1 && adj_friendly [2] == 2 && adj_friendly [3] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)5 / 6, 48, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 1 && adj_friendly [2] == 3 && adj_friendly [3] == 4) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, 0.0f, 49, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 1 && adj_friendly [1] == 2 && adj_friendly [2] == 4 && adj_friendly [3] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)1 / 6, 49, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 2 && adj_friendly [2] == 3 && adj_friendly [3] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)2 / 6, 49, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 1 && adj_friendly [2] == 3 && adj_friendly [3] == 4) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)3 / 6, 49, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 1 && adj_friendly [1] == 2 && adj_friendly [2] == 4 && adj_friendly [3] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)4 / 6, 49, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 2 && adj_friendly [2] == 3 && adj_friendly [3] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)5 / 6, 49, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 1 && adj_friendly [2] == 2 && adj_friendly [3] == 4) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, 0.0f, 52, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 1 && adj_friendly [1] == 2 && adj_friendly [2] == 3 && adj_friendly [3] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)1 / 6, 52, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 2 && adj_friendly [2] == 3 && adj_friendly [3] == 4) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)2 / 6, 52, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 1 && adj_friendly [1] == 3 && adj_friendly [2] == 4 && adj_friendly [3] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)3 / 6, 52, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 2 && adj_friendly [2] == 4 && adj_friendly [3] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)4 / 6, 52, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 1 && adj_friendly [2] == 3 && adj_friendly [3] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)5 / 6, 52, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				}
			} else if (num_adj_friendly == 5) {
				//10x50
				if (adj_friendly [0] == 0 && adj_friendly [1] == 1 && adj_friendly [2] == 2 && adj_friendly [3] == 3 && adj_friendly [4] == 4) {
					// Five neighbours always use type 50, and the value is (missing index + 1) / 6
					// wrapped to 0. For example, missing 5 gives 0, missing 0 gives 1/6 and
					// missing 1 gives 2/6.
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, 0.0f, 50, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 1 && adj_friendly [1] == 2 && adj_friendly [2] == 3 && adj_friendly [3] == 4 && adj_friendly [4] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)1 / 6, 50, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 2 && adj_friendly [2] == 3 && adj_friendly [3] == 4 && adj_friendly [4] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)2 / 6, 50, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 1 && adj_friendly [2] == 3 && adj_friendly [3] == 4 && adj_friendly [4] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)3 / 6, 50, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 1 && adj_friendly [2] == 2 && adj_friendly [3] == 4 && adj_friendly [4] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)4 / 6, 50, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				} else if (adj_friendly [0] == 0 && adj_friendly [1] == 1 && adj_friendly [2] == 2 && adj_friendly [3] == 3 && adj_friendly [4] == 5) {
					HexMarkers.instance.SetMarkerType (TargetHex.position, HexMarkers.Layer.Borders, (float)5 / 6, 50, PlayerList.Players [(int)TargetHex.owner].PlayerColor);
				}
			}
		}
	}
}
