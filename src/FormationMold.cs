/*
 * Turns off the MeshRenderer of each formation node whenever the object is enabled, so the nodes
 * stay in the scene but are not drawn; nodes without a renderer are skipped.
 */
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Managers;
using System.Collections.Generic;
using UnityEngine;

public class FormationMold : MonoBehaviour {

    public List<Transform> FormationNodes;

    private void OnEnable()
    {
        foreach (Transform t in FormationNodes)
        {
            MeshRenderer mr = t.GetComponent<MeshRenderer>();
            if (mr != null) mr.enabled = false;
        }
    }
}
