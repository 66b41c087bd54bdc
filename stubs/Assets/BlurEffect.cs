// Stand-in for the BlurEffect image effect: a camera effect that is only switched on and off (enabled); nothing is drawn.
using UnityEngine;

public class BlurEffect : MonoBehaviour { }
