// Stand-in for the first-person controller asset: its components, whose only use here is `enabled`.
using UnityEngine;

public class FP_Controller : MonoBehaviour { }
public class FP_Input : MonoBehaviour { }
public class FP_CameraLook : MonoBehaviour { }
public class FP_FootSteps : MonoBehaviour { }
public class FP_FastTurn : MonoBehaviour { }
