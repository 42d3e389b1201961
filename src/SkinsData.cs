/*
 * One skin's set of sprites, one per node color, matched by skinNode.
 */
using UnityEngine;


[System.Serializable]
public class SkinsData
{
    public Enums.SkinNode skinNode;

    public Sprite red_sp;
    public Sprite blue_sp;
    public Sprite yellow_sp;
    public Sprite green_sp;

}
