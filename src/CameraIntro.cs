/*
 * Starts the camera 10 units behind miao and holds it for one second, then eases toward its scene
 * position by a factor of dt*5 per frame.
 */
using UnityEngine;

public class CameraIntro : MonoBehaviour
{
    Vector3 _target;
    public GameObject miao; 
    float _t;
    void Awake()
    {
        _target = transform.localPosition;
        transform.localPosition = miao.transform.localPosition + Vector3.back * 10f;
    }

    void Start()
    {
        
    }

    void Update()
    {
        _t += Time.deltaTime;
        if(_t > 1f) {
            transform.localPosition = Vector3.Lerp(transform.localPosition, _target, Time.deltaTime * 5f);
        }
    }
}
