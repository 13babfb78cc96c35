/*
 * Empty marker component with no behavior of its own.
 */
using UnityEngine;

public class SearchAreaIndicator : MonoBehaviour
{

}
