/*
 * Card that transfers gold to another player the caster is not at war with. Select lists land
 * hexes owned by any such player. AIEvaluate chooses a recipient by a power score and targets the
 * first listed hex that player owns. PlayOnTarget pays GoldCost to the owner of the target hex and
 * takes the same amount from the caster.
 */
using System.Collections.Generic;
using UnityEngine;
using HoneyFramework;

public class Gift : CardTemplate {

    public Gift() { }

    // Use this for initialization
    void Start() {

    }

    public override int AIEvaluate (Player CastingPlayer)
    {
        Select(CastingPlayer);

        float lowestPower = -1;
        int targetPlayer = -1;

        for(int i = 0; i < PlayerList.Players.Count; i++)
        {
            // Example: 100 military power, 50 money, wonder level 1 and 2 cities give 100 + 100 +
            // 2000 + 4000 = 6200.
            float power = PlayerList.Players[i].MilitaryPower + PlayerList.Players[i].Money*2f + PlayerList.Players[i].WonderLevel*2000 + PlayerList.Players[i].Cities.Count * 2000;
            if(i != CastingPlayer.ID)
            {
                // The candidate's raw MilitaryPower is compared with lowestPower, which holds the
                // previous pick's combined score. The caster and defeated players are skipped.
                if(lowestPower == -1 || PlayerList.Players[i].MilitaryPower < lowestPower)
                {
                    if (!PlayerList.Players[i].IsDefeated)
                    {
                        bool neighbour = false;
                        foreach (Hex hex in CastingPlayer.OutsideBorderHexes.Values)
                        {
                            // Any outside-border hex owned by the candidate counts as contact. A
                            // wonder level of 3 or more counts as contact whenever the caster has
                            // any outside-border hex.
                            if (hex.owner == i || PlayerList.Players[i].WonderLevel >= 3)
                            {
                                neighbour = true;
                                break;
                            }
                        }

                        if (neighbour)
                        {
                            // Doubling power for neighbours raises lowestPower, which changes which
                            // later players can replace this one.
                            power *= 2;
                        }

                        lowestPower = power;
                        targetPlayer = i;
                    }
                }
            }
        }

        TargetPosition.Clear();
        if (ValidTargets.Count > 0 && CastingPlayer.MilitaryPower >= ManpowerCost && CastingPlayer.Money >= GoldCost)
        {
            foreach (Hex hex in ValidTargets)
            {
                // If no recipient was chosen, targetPlayer stays -1 and no hex matches, because
                // Select excludes unowned hexes, so the card scores -1.
                if (hex.owner == targetPlayer)
                {
                    TargetPosition.Add(hex.position);
                    return 1001;
                }
            }
        }

        return -1;
    }

    public override void Select(Player CastingPlayer) {
		if (CastingPlayer.IsActive) {
			WorldHexSelector.RemoveSelectionMarker ();
		}

		ValidTargets.Clear ();
        foreach (Hex hex in World.GetInstance().LandHexes.Values)
        {
            if (hex.owner != CastingPlayer.ID && hex.owner != -1 && !hex.terrainType.source.seaType && !CastingPlayer.AtWar[hex.owner])
            {
                ValidTargets.Add(hex);
                if (CastingPlayer.IsActive) {
					HexMarkers.instance.SetMarkerType(hex.position, HexMarkers.Layer.Friendly, 0, 4, UtilsColor.HSVToRGB(1, 1, 1));
				} 
            }
        }
		if (CastingPlayer.IsActive) {
			base.Select (CastingPlayer);
		}
	}

	public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position) {
        PlayerList.Players[World.GetInstance().hexes[Position[0]].owner].GiveMoney(GoldCost);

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
