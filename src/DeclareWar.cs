/*
 * A card that starts a war between the caster and another player. Select lists land hexes owned by
 * any player the caster is not yet at war with. AIEvaluate rates each living rival by military
 * power, adjusted for wonder level and reach, and picks the lowest. It plays only if the caster
 * has enough power and a valid hex of that rival exists. PlayOnTarget sets AtWar on both sides, so
 * each player's hexes drop out of the other's DeclareWar targets. It then charges the card's costs
 * and announces the war.
 */
using UnityEngine;
using HoneyFramework;
using System.Collections.Generic;

public class DeclareWar : CardTemplate
{
    void Start()
    {
    }

    public override int AIEvaluate(Player CastingPlayer)
    {
        Select(CastingPlayer);
        // targetPlayer -1 means no candidate yet; the first living rival always becomes the
        // initial choice.
        float lowestPower = -1f;
        int targetPlayer = -1;
        for (int i = 0; i < PlayerList.Players.Count; i++)
        {
            float power = PlayerList.Players[i].MilitaryPower;
            if (PlayerList.Players[i].WonderLevel > CastingPlayer.WonderLevel)
            {
                // Rivals ahead in wonders are rated lower, making them likelier targets. For
                // example, 400 power and two levels ahead gives 400 − 1000 = −600.
                power -= 500 * (PlayerList.Players[i].WonderLevel - CastingPlayer.WonderLevel);
            }
            // Level 3 halves positive power and then takes 1000 off, so 800 becomes −600.
            if (PlayerList.Players[i].WonderLevel == 3)
            {
                if (power > 0f)
                {
                    power /= 2f;
                }
                power -= 1000f;
            }
            if (PlayerList.Players[i].WonderLevel == 4)
            {
                // Level 4 takes 100000 off, which puts such a rival far below the others.
                power -= 100000f;
            }
            if (i != CastingPlayer.ID)
            {
                // A rival already at war with the caster has no hex to declare war on.
                if (!CastingPlayer.AtWar[i])
                {
                    if (!PlayerList.Players[i].IsDefeated)
                    {
                        bool isReachable = false;
                        foreach (Hex hex in CastingPlayer.OutsideBorderHexes.Values)
                        {
                            if (hex.owner == i || PlayerList.Players[i].WonderLevel >= 3)
                            {
                                isReachable = true;
                                break;
                            }
                        }
                        if (!isReachable)
                        {
                            // A rival with no hex just outside the caster's borders has its rating
                            // doubled. A rival at wonder level 3 or more counts as reachable
                            // whenever the caster has any outside border hex.
                            power *= 2f;
                        }
                        // The rivals are compared by their adjusted power.
                        if (targetPlayer == -1 || power < lowestPower)
                        {
                            lowestPower = power;
                            targetPlayer = i;
                        }
                    }
                }
            }
        }
        // The caster needs at least twice the chosen rating plus 1000: a rating of 1500 needs 4000
        // power. If no rival qualified, targetPlayer stays −1, which no target's owner matches, so
        // nothing is chosen.
        if (lowestPower * 2f + 1000f > CastingPlayer.MilitaryPower)
        {
            return -1;
        }
        TargetPosition.Clear();
        if (ValidTargets.Count > 0 && CastingPlayer.MilitaryPower >= ManpowerCost && CastingPlayer.Money >= GoldCost)
        {
            foreach (Hex target in ValidTargets)
            {
                if (target.owner == targetPlayer)
                {
                    TargetPosition.Add(target.position);
                    return 15000;
                }
            }
        }
        return -1;
    }

    public override void Select(Player CastingPlayer)
    {
        if (CastingPlayer.IsActive)
        {
            WorldHexSelector.RemoveSelectionMarker();
        }
        ValidTargets.Clear();
        foreach (Hex hex in World.GetInstance().LandHexes.Values)
        {
            // AtWar is indexed by owner id. The check for −1 runs first, so unowned hexes never
            // index the array.
            if (hex.owner != CastingPlayer.ID && hex.owner != -1 && !hex.terrainType.source.seaType && !CastingPlayer.AtWar[hex.owner])
            {
                ValidTargets.Add(hex);
                if (CastingPlayer.IsActive)
                {
                    HexMarkers.instance.SetMarkerType(hex.position, HexMarkers.Layer.Friendly, 0f, 4, UtilsColor.HSVToRGB(1f, 1f, 1f));
                }
            }
        }
        if (CastingPlayer.IsActive)
        {
            base.Select(CastingPlayer);
        }
    }

    public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position)
    {
        Hex hex = World.GetInstance().hexes[Position[0]];
        CastingPlayer.AtWar[hex.owner] = true;
        // Both AtWar arrays are set so the war holds from either side.
        PlayerList.Players[hex.owner].AtWar[CastingPlayer.ID] = true;
        GameObject particles = CFX_SpawnSystem.GetNextObject(TargetParticles, true);
        particles.transform.position = HexCoordinates.HexToWorld3D(hex.position);
        particles.GetComponent<ParticleSystem>().Play();
        CastingPlayer.NetworkActionPoints = CastingPlayer.ActionPoints - ActionPointCost;
        CastingPlayer.GiveMoney(-GoldCost);
        CastingPlayer.AddMilitaryPower(-ManpowerCost);
        GameMessage.GetComponent<GameMessage>().ShowMsg(CastingPlayer.Name + " has declared war on " + PlayerList.Players[hex.owner].Name + "!", 5f);
        if (PlaySound != null)
        {
            AudioSource.PlayClipAtPoint(PlaySound, Position[0]);
        }
        return true;
    }
}
