/*
 * CharacterID asset with an hp counter that AddFloat changes by an integer amount.
 */
using UnityEngine;

[CreateAssetMenu]
public class TestCharacter : BrabeRa.Dialogue.CharacterID
{
    public int hp;
    
    public void AddFloat(int val)
    {
        hp += val;
    }
}
