using UnityEngine;

public class GameSparksSingleton : MonoBehaviour {

    static GameSparksSingleton GameSparksSingletonObject = null;

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}

    /// <summary>
    /// The first instance is kept across scene loads; a copy that appears when the scene loads
    /// again destroys its own object.
    /// </summary>
    void Awake()
    {
        if (GameSparksSingletonObject)
        {
            Destroy(gameObject);
        }
        else
        {
            GameSparksSingletonObject = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
