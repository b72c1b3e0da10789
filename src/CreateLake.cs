/*
 * A card with no effect: AIEvaluate always scores it -1 and PlayOnTarget returns false.
 */
using UnityEngine;
using HoneyFramework;
using System.Collections.Generic;

public class CreateLake : CardTemplate
{
    void Start()
    {
    }

    public override int AIEvaluate(Player CastingPlayer)
    {
        return -1;
    }

    public override bool PlayOnTarget(Player CastingPlayer, List<Vector3i> Position)
    {
        return false;
    }
}
