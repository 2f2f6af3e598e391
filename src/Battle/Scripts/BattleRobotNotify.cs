/*
 * A plain data holder for a status, score, life and wave number.
 */
using UnityEngine;

public class BattleRobotNotify
{
    public char status;
    public int score;
    public float life;
    public int wave;
}
