/*
 * Card that draws up to three cards. Select always offers the origin hex, and AIEvaluate plays the
 * card only when the hand has room for three more. PlayOnTarget draws only for the active player
 * but pays costs for anyone.
 */
using UnityEngine;
using System.Collections.Generic;
using HoneyFramework;

public class Sprint : CardTemplate
{
    void Start ()
    {
        
    }
    
	public override int AIEvaluate(Player CastingPlayer)
    {
        Select(CastingPlayer);
        TargetPosition.Clear();
        // With MaxCardsOnHand at 7, the hand may hold at most 4 cards.
        if (ValidTargets.Count > 0  && CastingPlayer.Hand.transform.childCount <= (CastingPlayer.MaxCardsOnHand - 3) && CastingPlayer.MilitaryPower >= ManpowerCost && CastingPlayer.Money >= GoldCost)
        {
            TargetPosition.Add(ValidTargets[0].position);
            return 1000;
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
        ValidTargets.Add(World.GetInstance().hexes[new Vector3i(0, 0, 0)]);

        if (CastingPlayer.IsActive)
        {
            base.Select(CastingPlayer);
        }
    }
    
    public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position)
    {
        // Cards are drawn only when the caster is the active player; the costs below are paid in
        // either case.
        if (CastingPlayer == PlayerList.ActivePlayer)
        {
            int drawn = 0;
            // The loop runs from the current hand size up to MaxCardsOnHand inclusive, capped at
            // three: with a limit of 7, a hand of 6 draws 2 and a hand of 4 draws 3.
            for (int i = CastingPlayer.Hand.transform.childCount; i <= CastingPlayer.MaxCardsOnHand; i++)
            {
                CastingPlayer.Hand.GetComponent<PlayerHand>().DrawCard(CastingPlayer.Deck);
                drawn++;

                if (drawn >= 3)
                {
                    break;
                }
            }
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
