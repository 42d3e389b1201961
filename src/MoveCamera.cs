/*
 * While movement is on, scrolls the camera upward at speed_beats world units per second. Once the
 * camera has passed PlayMap's oldest working node by a distance set by its code, it calls
 * MoveUpNode. Move and Stop also switch PlayMap's isPlayGame flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveCamera : MonoBehaviour
{
    float speed_beats;

    public List<Transform> listBgs = new List<Transform>();
    public List<Transform> listBgs_borders_1 = new List<Transform>();
    public List<Transform> listBgs_borders_2 = new List<Transform>();
    int last_transforms = 1;
    float distance_bg_shift = 14.4f;
    Transform tr;
    bool isMove;

    void Awake()
    {
        tr = transform;
    }

    void LateUpdate()
    {
        if (isMove)
        {
            // The step is scaled by frame time; at speed 6, a 1/60 s frame moves 0.1 units.
            tr.position += new Vector3(0, 1, 0) * Time.deltaTime * speed_beats;

            if (Core.GetInstance().mc_PlayMap.listNodesInWork.Count == 0)
                return;

            // The default lag is 7 units; K_0.5 nodes get 9, and J_0.5 or KL_0.5 get 15. Example:
            // a camera at y 20 and a node at y 12 give a gap of 8, which passes a default node but
            // not a K_0.5.
            float behind_distance = 7f;
            string cod_id = Core.GetInstance().mc_PlayMap.listNodesInWork[0].cod_id;
            if (cod_id == "K_0.5")
            {
                behind_distance = 9;
            }
            else
                if (cod_id == "J_0.5" || cod_id == "KL_0.5")
            {
                behind_distance = 15;
            }

            // The check runs once per frame, so at most one MoveUpNode call happens per frame.
            if ((tr.position.y - Core.GetInstance().mc_PlayMap.listNodesInWork[0].tr.position.y) > behind_distance)
            {
                Core.GetInstance().mc_PlayMap.MoveUpNode(null);
            }
        }
    }

    public void ReposCamera()
    {
        // Returns to the origin with z kept at -10, in front of the 2D scene.
        tr.position = new Vector3(0, 0, -10);

        last_transforms = 1;
    }

    public void Move()
    {
        isMove = true;
        Core.GetInstance().mc_PlayMap.isPlayGame = true;
    }

    public void Stop()
    {
        isMove = false;
        Core.GetInstance().mc_PlayMap.isPlayGame = false;
    }

    public bool IsMove()
    {
        return isMove;
    }

    public void SetSpeedBeats(float _spd)
    {
        speed_beats = _spd;
    }

    public float GetSpeedBeats()
    {
        return speed_beats;
    }
}
