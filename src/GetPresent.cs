/*
 * Carries the present id that a claim button sends when clicked.
 */
using UnityEngine;

public class GetPresent : MonoBehaviour
{
    public string ID;
}
