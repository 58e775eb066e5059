using UnityEngine;

namespace CultClicker.Enemies {
    /**
     *  Shrine class; manages when an enemy has reached a shrine,
     *  and causes it to attack. Shrines are the things the enemies
     *  try to destroy and reduce the amount of followers we have.
     *  Actual damage done is done by the enemy themselves.
     */ 
    public class Castle : MonoBehaviour {

        /** 
         *  Message sent from Physics engine when
         *  another collider enters our trigger zone
         */
        void OnTriggerEnter(Collider other) {
            // Fires on every entry, so an enemy that re-enters sets the Attack trigger again. The
            // tagged object must have an Enemy component.
            if (other.gameObject.tag == "Enemy")
            {
                other.GetComponent<Enemy>().AttackCastle();
            }
        }
    }
}
