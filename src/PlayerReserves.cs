using UnityEngine;

public class PlayerReserves : CardDeck {
    public PlayerReserves() {

    }

    void Start() {
        // Takes the first PlayerManager in the scene, so only one is expected.
        PlayerList = FindObjectOfType<PlayerManager>();
    }



    public void Init(GameObject Library, int num) {

    }

    // Update is called once per frame
    void Update() {

    }
}
