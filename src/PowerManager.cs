/*
 * Holds the active power-up on a singleton, starting at None; UseBroomStick switches it to
 * Broomstick, and nothing here resets it.
 */
using UnityEngine;

public class PowerManager : Singleton<PowerManager>
{

    public enum PowerUps
    {
        None,
        Broomstick,
        DodgeSnake,
        WishDice
    }

    public PowerUps currentPower = PowerUps.None;
    public int broomLimit;
    internal int targetBroomStair;

    void Update()
    {
        
    }


    public void UseBroomStick()
    {
        currentPower = PowerUps.Broomstick;

    }
}
