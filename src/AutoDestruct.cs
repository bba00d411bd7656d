/*
 * Destroys its GameObject once DeathTime seconds have passed or, when UseParticleTime found a
 * ParticleSystem, once that system's duration has passed, whichever limit is reached first.
 */
using UnityEngine;

public class AutoDestruct : MonoBehaviour {
    private float _currentDeathTimer;
    public float DeathTime;
    public bool UseParticleTime;

    private ParticleSystem _particle;

    // Use this for initialization
    void Start () {
        if(UseParticleTime)
        {
            _particle = this.GetComponent<ParticleSystem>();
        }
	}
	
	// Update is called once per frame
	void Update () {
        _currentDeathTimer += Time.deltaTime;
        if (_currentDeathTimer >= DeathTime)
        {
            Destroy(this.gameObject);
        }


        // _particle stays null unless UseParticleTime was set and a ParticleSystem was found in
        // Start, so this second limit only applies then.
        if ((_particle != null) && (_currentDeathTimer >= _particle.duration))
        {
            Destroy(this.gameObject);
        }

    }
}
