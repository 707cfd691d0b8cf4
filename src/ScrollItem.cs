/*
 * Tags a list row or cat face with a number, such as a cat's uid.
 */
using UnityEngine;

public class ScrollItem : MonoBehaviour
{
    public int ItemData;
}
