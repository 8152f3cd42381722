/*
 * Kills the player on contact, through either a physical collision or a trigger, by sending Die to
 * the touching object. Before that, when GameCenter is initialized, it increments a stored death
 * counter for its type. Once that count reaches 15, it reports the matching achievement.
 */
using UnityEngine;

/// <summary>
/// Special killer block. Used for spikes and lava.
/// </summary>
public class KillerBlock : MonoBehaviour {

    public enum Type {
        Lava = 0, Spikes = 1
    };
    public Type m_type;

    void OnCollisionEnter(Collision c) {
        if(c.collider.tag.Equals("Player")) {
            // The death is counted before Die is sent.
            CheckForAchievements();
            c.gameObject.SendMessage("Die");
        }
    }
    void OnTriggerEnter(Collider c) {
        if(c.tag.Equals("Player")) {
            CheckForAchievements();
            c.gameObject.SendMessage("Die");
        }
    }

    void CheckForAchievements() {
        if(!GameCenter.Initialized) {
            return;
        }

        // Each type has its own DataLoader key. A stored 14 becomes 15 and triggers the report,
        // and every later death reports 100 percent again.
        int count;
        switch(m_type) {
            case Type.Lava:
                count = DataLoader.Instance.GetInt("LavaDeath", 0);
                count ++;
                DataLoader.Instance.SetInt("LavaDeath", count);
                if(count >= 15) {
                    GameCenter.Instance.ReportAchievementProgress("FIREMAN", 100);
                }
            break;
            case Type.Spikes:
                count = DataLoader.Instance.GetInt("SpikesDeath", 0);
                count ++;
                DataLoader.Instance.SetInt("SpikesDeath", count);
                if(count >= 15) {
                    GameCenter.Instance.ReportAchievementProgress("KEBAB", 100);
                }
            break;
            default:
            break;
        }
    }
}
