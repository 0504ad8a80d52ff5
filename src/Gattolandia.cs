/*
 * Marks a world root; other scripts use its GameObject name as a layer name.
 */
using UnityEngine;

public class Gattolandia : MonoBehaviour
{
    public LayerMask woldLayer;
    void Start()
    {
        
    }

    
    void Update()
    {
        
    }
}
