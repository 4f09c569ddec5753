using UnityEngine;

// A point that the player charges to.
public class ChargeNode : MonoBehaviour {
}
