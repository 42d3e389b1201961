/*
 * Holds colors and sprites assigned in the Inspector and hands them out through a static instance
 * set in Awake, so callers must run after this object's Awake. Node sprites are looked up by skin
 * and color from listSkinDatas, while grey nodes use the single center sprite whatever the skin.
 */
using System.Collections.Generic;
using UnityEngine;

public class GraphicsResources : MonoBehaviour {

    public Sprite center_sp;

    [Space]
    public Color color_green;
    public Color color_blue;
    public Color color_yellow;
    public Color color_red;

    public Sprite lamp;

    [Header("GAMEPLAY")]
    public List<SkinsData> listSkinDatas  = new List<SkinsData>();

    /// <summary>
    /// If several exist, the last one to run Awake wins; before any Awake this is null.
    /// </summary>
    private static GraphicsResources instance;

    public static GraphicsResources GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    public Sprite GetSpriteByColor(Enums.SkinNode _skinNode, Enums.ColorNode _colorNode)
    {

        if(_colorNode == Enums.ColorNode.GREY)
        {
            return center_sp;
        }

        // The first entry with a matching skin and a handled color decides the result; if none
        // matches, the method returns null.
        foreach (SkinsData item in listSkinDatas)
        {
            if(item.skinNode == _skinNode)
            {
                if(_colorNode == Enums.ColorNode.BLUE)
                {
                    return item.blue_sp;
                }
                else if (_colorNode == Enums.ColorNode.RED)
                {
                    return item.red_sp;
                }
                else if (_colorNode == Enums.ColorNode.YELLOW)
                {
                    return item.yellow_sp;
                }
                else if (_colorNode == Enums.ColorNode.GREEN)
                {
                    return item.green_sp;
                }
          
            }
        }

        return null;
    }

    public Color GetColorByType(Enums.ColorNode _colorNode)
    {
        if (_colorNode == Enums.ColorNode.GREEN)
        {
            return color_green;
        }
        else if (_colorNode == Enums.ColorNode.BLUE)
        {
            return color_blue;
        }
        else if (_colorNode == Enums.ColorNode.YELLOW)
        {
            return color_yellow;
        }
        else if (_colorNode == Enums.ColorNode.RED)
        {
            return color_red;
        }
        else
        {
            // Any other color, GREY included, falls back to green.
            return color_green;
        }

    }
}
