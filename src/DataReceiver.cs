using UnityEngine;

/// <summary>
/// A single component created during the initialization process to send and receive HTTP Messages
/// </summary>
public class DataReceiver : MonoBehaviour 
{
  void Start()
  {
    DontDestroyOnLoad(this);
  }

  void Update() 
  {

  }
}
