/*
 * Card that takes over up to two enemy land hexes on the caster's outer border. Select fills two
 * target lists from border hexes owned by a player the caster is at war with. AIEvaluate runs
 * Select, then draws two distinct hexes from those lists into TargetPosition. PlayOnTarget gives
 * each chosen position to the caster and charges the card's costs. The AI path relies on Select
 * running first, because both lists are cleared and rebuilt there.
 */
using System.Collections.Generic;
using UnityEngine;
using HoneyFramework;

public class Feint : CardTemplate {

    public Feint() { }

    // Use this for initialization
    void Start() {

    }

    public override int AIEvaluate (Player CastingPlayer)
    {
        Select(CastingPlayer);

        TargetPosition.Clear();
        // The check needs one hex in ValidTargets and two in ValidTargets2, because the first pick
        // is removed from ValidTargets2 before the second draw. Every ValidTargets hex is also in
        // ValidTargets2, so at least one other hex is left.
        if (ValidTargets.Count > 0 && ValidTargets2.Count > 1 && CastingPlayer.MilitaryPower >= ManpowerCost && CastingPlayer.Money >= GoldCost)
        {
            int firstIndex = Random.Range(0, ValidTargets.Count);
            TargetPosition.Add(ValidTargets[firstIndex].position);
            // Example: ValidTargets2 holds A, B and C, and the first pick is B. After the removal
            // the second draw is between A and C, so the two targets always differ.
            ValidTargets2.Remove(ValidTargets[firstIndex]);
            TargetPosition.Add(ValidTargets2[Random.Range(0, ValidTargets2.Count)].position);
            return 300;
        }

        return -1;
    }

    public override void Select(Player CastingPlayer) {
		if (CastingPlayer.IsActive) {
			WorldHexSelector.RemoveSelectionMarker ();
		}

        ValidTargets.Clear();
        ValidTargets2.Clear();
        foreach (Hex hex in CastingPlayer.OutsideBorderHexes.Values)
        {
            if (hex.owner != CastingPlayer.ID && hex.owner != -1 && !hex.terrainType.source.seaType && CastingPlayer.AtWar[hex.owner] && MayBeConquered(hex, CastingPlayer.ID))
            {
                // Hexes touching two or more caster-owned hexes can be the first target and are
                // marked with type 4. The rest can only be the second target and get type 5.
                if (GetNumberOfOwnedNeighbours(hex.position, CastingPlayer.ID) >= 2)
                {
                    ValidTargets.Add(hex);
                    ValidTargets2.Add(hex);
                    if (CastingPlayer.IsActive)
                    {
                        HexMarkers.instance.SetMarkerType(hex.position, HexMarkers.Layer.Friendly, 0, 4, UtilsColor.HSVToRGB(1, 1, 1));
                    }
                }
                else
                {
                    ValidTargets2.Add(hex);
                    if (CastingPlayer.IsActive)
                    {
                        HexMarkers.instance.SetMarkerType(hex.position, HexMarkers.Layer.Friendly, 0, 5, UtilsColor.HSVToRGB(1, 1, 1));
                    }
                }
            }
        }
		if (CastingPlayer.IsActive) {
			base.Select (CastingPlayer);
		}
	}

	public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position) {
        Hex hex = World.GetInstance().hexes[Position[0]];
        foreach (Vector3i position in Position)
        {
            hex = World.GetInstance().hexes[position];
            hex.owner = CastingPlayer.ID;
            
            CastingPlayer.ControlledHexes.Add(position, hex);
            UpdateBorders(hex);

            GameObject obj = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
            obj.transform.position = HexCoordinates.HexToWorld3D(hex.position);
            obj.GetComponent<ParticleSystem>().Play();
        }

        CastingPlayer.NetworkActionPoints = CastingPlayer.ActionPoints - ActionPointCost;
        CastingPlayer.GiveMoney(-GoldCost);
        CastingPlayer.AddMilitaryPower(-ManpowerCost);

        if (PlaySound != null)
        {
            AudioSource.PlayClipAtPoint(PlaySound, Position[0]);
        }

        return true;
	}
}
