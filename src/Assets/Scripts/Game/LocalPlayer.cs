/*
 * Pairs a player id with its GameObject, forwards GetComponent to it, and orders players by id,
 * with a null player sorting before any other.
 */
using UnityEngine;

namespace Game {
    public class LocalPlayer : System.IComparable<LocalPlayer> {

        // Stored Data

        public int id;
        public GameObject gameObject;

        public T GetComponent <T>() {
            return gameObject.GetComponent <T>();
        }

        // Sorting with IComparable

        int System.IComparable<LocalPlayer>.CompareTo(LocalPlayer other) {
            if (other == null) {
                return 1;
            }

            return id.CompareTo(other.id);
        }
    }
}
