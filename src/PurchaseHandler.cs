using UnityEngine;

public class PurchaseHandler : MonoBehaviour 
{
}
