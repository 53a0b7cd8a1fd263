/*
 * Runs turnController.DungeonSequence to completion as a nested coroutine, then exits with
 * success.
 */
using BrabeRa.CC;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NodeDungeonSequence : CCNode
{
    public TurnController turnController;
    public Dungeon dungeon;

    protected override IEnumerator StateUpdate()
    {

        yield return turnController.DungeonSequence();

        Exit();
    }

}
