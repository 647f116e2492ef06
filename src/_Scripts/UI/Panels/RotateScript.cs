/*
 * Spins the object about its local z axis at Speed degrees per second, with the sign chosen by
 * _isClockwise.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class RotateScript : MonoBehaviour 
{
    public int Speed = 100;

    private bool _isClockwise;
    
    private Transform _trns;

	private void Start () 
	{
        _trns = transform;
    }

	private void Update () 
	{
        _trns.Rotate(Vector3.forward * Time.deltaTime * Speed * (_isClockwise ? 1 : -1));
    }
}
