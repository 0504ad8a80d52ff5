using UnityEngine;

public class UccisoreDiGattini : MonoBehaviour
{
    private void Start()
    {
        
    }

    private void Update()
    {
        
    }

    /// <summary>
    /// Kills any GattoDinosauroRobot whose collider enters this object's trigger by calling its
    /// Death method.
    /// </summary>
    private void OnTriggerEnter( Collider other )
    {
        if ( other.GetComponent<GattoDinosauroRobot>() )
        {
            other.GetComponent<GattoDinosauroRobot>().Death();
        }
    }
}
