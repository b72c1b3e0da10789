/*
 * Card that tears down the caster's own roads and non-city buildings for gold. Select marks
 * controlled hexes that have a road, fort or building but no city. PlayOnTarget removes a road for
 * 10 gold and a building, along with its fort flag, for 100. It then plays particles and charges
 * the costs.
 */
using UnityEngine;
using System.Collections.Generic;
using Vector3i = HoneyFramework.Vector3i;

public class Pillage : CardTemplate
{

	// Use this for initialization
	void Start ()
	{

	}

	public override int AIEvaluate (Player CastingPlayer)
	{
		Select (CastingPlayer);
		TargetPosition.Clear ();
		// Select still runs so ValidTargets stays current, but AIEvaluate always reports the card
		// as invalid.
		return -1; //invalid
	}

	public override void Select (Player CastingPlayer)
	{
		//clear all previous markings
		if (CastingPlayer.IsActive) {
			WorldHexSelector.RemoveSelectionMarker ();
		}
		ValidTargets.Clear ();

		foreach (HoneyFramework.Hex target in CastingPlayer.ControlledHexes.Values) {
			if (target.HasRoad || target.HasFort || target.HasBuilding) {
				if (!target.HasCity) {
					ValidTargets.Add (target);
					if (CastingPlayer.IsActive) {
						HoneyFramework.HexMarkers.instance.SetMarkerType (target.position, HoneyFramework.HexMarkers.Layer.Friendly, 0, 4, UtilsColor.HSVToRGB (1f, 1f, 1f));
					}
				}
			}
		}
		if (CastingPlayer.IsActive) {
			base.Select (CastingPlayer);
		}
	}

	public override bool PlayOnTarget (Player CastingPlayer, List<Vector3i> Position)
	{
		var targetHex = World.GetInstance ().hexes [Position [0]];

		if (targetHex.HasRoad) {
			// The road is cleared in HoneyFramework.Roads, on the hex itself and in the caster's
			// Roads.
			HoneyFramework.Roads.SetRoad (Position [0], false);
			World.GetInstance ().hexes [Position [0]].HasRoad = false;
			CastingPlayer.Roads.Remove (targetHex.position);
			CastingPlayer.GiveMoney(10);
		}
		if (targetHex.HasBuilding && !targetHex.HasCity) {
			// Destroying the world object removes the building. Both flags are cleared and the
			// caster's Buildings entry is dropped, so a hex with both a road and a building pays
			// 110.
			Destroy (targetHex.WorldObject);
			targetHex.HasFort = false;
			targetHex.HasBuilding = false;
			CastingPlayer.Buildings.Remove (targetHex.position);
			CastingPlayer.GiveMoney(100);
		}

		var particles = CFX_SpawnSystem.GetNextObject (TargetParticles, true);
		// The hex's 2D world position supplies x and z, and the height comes from
		// World.GetWorldHeightAt at the hex's 3D position.
		particles.transform.position = new UnityEngine.Vector3 (targetHex.GetWorldPosition ().x, World.GetWorldHeightAt (HoneyFramework.HexCoordinates.HexToWorld3D (targetHex.position)), targetHex.GetWorldPosition ().y);
		particles.GetComponent<ParticleSystem> ().Play ();

		CastingPlayer.NetworkActionPoints = CastingPlayer.ActionPoints - ActionPointCost;
		CastingPlayer.GiveMoney (-GoldCost);
		CastingPlayer.AddMilitaryPower (-ManpowerCost);
		if (PlaySound != null) {
			AudioSource.PlayClipAtPoint (PlaySound, Position [0]);
		}
		return true;
	}
}
