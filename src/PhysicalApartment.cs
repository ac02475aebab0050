/*
 * Marks an apartment with its main start point and starting room.
 */
using UnityEngine;

public class PhysicalApartment : MonoBehaviour {

    public Transform mainStartPoint;
    public Room startRoom;

}
