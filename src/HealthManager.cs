using UnityEngine;

public class HealthManager : MonoBehaviour
{
    //The maximum health for a player
    public float startingHealth;

    //The current health of the player
    private float currentHealth;

    //Returns the health after the given amount is inflicted on the player
    public float Damage(float amt){
        // Clamped at zero so health never goes negative, even with overkill damage.
        currentHealth = Mathf.Max(0f, currentHealth - amt);
        return currentHealth;
    }

    public bool IsDead(){
        // Also true when startingHealth is zero or less, since Reset then starts the player dead.
        if(currentHealth <= 0f){
            return true;
        }
        return false;
    }

    //Returns the health of a player
    public float Health(){
        return currentHealth;
    }

    //Resets this player's health back to max
    public void Reset(){
        currentHealth = startingHealth;
    }

    //Sets the player's health to max when they are created
    private void Awake(){
        // Runs in Awake so health is set before any other script's Start can deal damage.
        Reset();
    }
}
