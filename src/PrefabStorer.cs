/*
 * Exposes prefabs assigned in the scene through a static instance that Awake sets.
 */
using UnityEngine;

public class PrefabStorer : MonoBehaviour
{
    public static PrefabStorer prefabStorer;
    public GameObject civilization;
    public GameObject unit;
    public GameObject settler;
    public GameObject Town;
    
    
    
    public void Awake()
    {
        prefabStorer = this;
    }
}
