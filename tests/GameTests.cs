using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    static GameObject Make(string name, Vector3 position, Transform parent = null)
    {
        var obj = new GameObject(name);
        obj.transform.SetParent(parent);
        obj.transform.position = position;
        return obj;
    }

    [Fact]
    public void Job4_CoinsAndKeysArePickedUpByThePlayerOnly()
    {
        PlayerLoop.Clear();
        var hud = Make("HUD", Vector3.zero).AddComponent<JoyInterfaces>();
        hud.btnJump = Make("btnJump", Vector3.zero, hud.transform);
        hud.btnFire = Make("btnFire", Vector3.zero, hud.transform);
        hud.coinText = Make("coinText", Vector3.zero, hud.transform).AddComponent<Text>();
        hud.textInfo = Make("textInfo", Vector3.zero, hud.transform).AddComponent<Text>();
        hud.keyCarInfo = Make("keyCar", Vector3.zero, hud.transform);
        hud.keyCarInfo.SetActive(false);
        GameObject playerObj = Make("Player", Vector3.zero);
        playerObj.tag = "Player";
        playerObj.AddComponent<BoxCollider>();
        playerObj.AddComponent<Rigidbody>();
        playerObj.AddComponent<AudioSource>();
        var player = playerObj.AddComponent<PlayerController>();
        player.pointMoveTo = Make("pointMoveTo", new Vector3(0, 0, 1), playerObj.transform);
        player.m_Camera = Make("Camera", Vector3.zero, playerObj.transform);
        player.animator = playerObj.AddComponent<Animator>();
        player.animator.AddState("Idle", "StateAnim", 0);
        player.animator.AddState("Walk", "StateAnim", 1);
        player.m_FootstepSounds = new[] { new AudioClip("step1"), new AudioClip("step2") };
        player.speed = 5;
        GameObject coinObj = Make("Coin", new Vector3(0, 0, 2));
        coinObj.AddComponent<BoxCollider>().isTrigger = true;
        coinObj.AddComponent<coin>();
        GameObject keyObj = Make("KeyCar", new Vector3(0, 0, 4));
        keyObj.AddComponent<BoxCollider>().isTrigger = true;
        keyObj.AddComponent<coin>().coinType = coin.typeObject.keyCar;
        GameObject otherCoin = Make("OtherCoin", new Vector3(5, 0, 0));
        otherCoin.AddComponent<BoxCollider>().isTrigger = true;
        otherCoin.AddComponent<coin>();
        GameObject stranger = Make("Stranger", new Vector3(5, 0, 0));
        stranger.AddComponent<BoxCollider>();
        stranger.AddComponent<Rigidbody>();

        Joypad.leftStick = new Vector2(0, 1);
        for (int i = 0; i < 50; i++)
            PlayerLoop.Step();

        Assert.Equal("1", hud.coinText.text);
        Assert.True(hud.isKeyCar);
        Assert.True(hud.keyCarInfo.activeSelf);
        Assert.False(coinObj);
        Assert.False(keyObj);
        Assert.True(otherCoin);
    }
}
