using UnityEngine;

public class PlayerHand : CardDeck {
    public PlayerHand() {

    }

    void Start() {
        // Takes the first PlayerManager in the scene, so only one is expected.
        PlayerList = FindObjectOfType<PlayerManager>();
    }

    public void Init(GameObject StartCards, GameObject Deck, int num) {

    }

    // Update is called once per frame
    void Update() {

    }
}
