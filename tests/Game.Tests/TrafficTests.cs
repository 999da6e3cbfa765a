using UnityEngine;
using Xunit;

public class TrafficTests
{
    public TrafficTests()
    {
        TestWorld.Fresh();
        TestWorld.Server();
    }

    /// <summary>
    /// Story stage 3 (a taxi in the player's lane) under way, as RaceTests starts a story race, the
    /// player wearing that suit (owned: level 0).
    /// </summary>
    static void TrafficRaceUnderWay(int suit = 0)
    {
        RaceTests.StoryRaceUnderWay(3, delegate
        {
            SingletonClass<PlayerData2>.Singleton.SuitsLv[suit] = 0;
            SingletonClass<PlayerData2>.Singleton.CurSuit = suit;
        });
        Assert.True(TestWorld.RunUntil(() => RaceTests.Story.m_modeType == StoryMode.StoryMode_Type.Run, 500));
    }

    [Fact]
    public void Story_race_drives_its_street_car_and_the_bike_collects_the_pickups_it_passes()
    {
        TrafficRaceUnderWay();
        // The stage's taxi (object 3) came from its prefab and drives ahead of the bike at traffic speed.
        StreetCar car = RaceTests.Data.CurObjs[3].GetComponent<StreetCar>();
        Assert.Equal("Taxi", car.m_modelName);
        TestWorld.RunUntil(() => false, 30);
        Assert.InRange(car.transform.position.z, 151f, 200f);
        Assert.Equal(0, RaceTests.Data.m_overtakeStreetCarTotalCount);

        // The bike runs into it in its lane (a hit at the front, which halves its speed), then passes it.
        Assert.True(TestWorld.RunUntil(() => RaceTests.Data.m_collisionCount == 1, 600));
        Assert.InRange(PhysicsInterface.getVel(0), 20f, 40f);
        Assert.True(TestWorld.RunUntil(() => TriggerInterface.getCarTotalDis(0) > car.transform.position.z + 10f, 100));
        Assert.Equal(1, RaceTests.Data.m_overtakeStreetCarTotalCount);

        // The stage's money pickups lie 200 m apart; each passed is collected once, for the stage's 10.
        Assert.True(TestWorld.RunUntil(() => TriggerInterface.getCarTotalDis(0) > 850f, 600));
        Assert.Equal(40, SingletonClass<PlayerRunTimeData>.Singleton.TotalInGameMoneyReward);
        Assert.All(SingletonMonoBehaviour<ColliderTriggerManager>.Singleton.colliderItemList, item => Assert.False(item.gameObject.activeSelf));
    }

    [Fact]
    public void Held_steer_moves_the_bike_to_the_road_edge_and_round_the_street_car()
    {
        TrafficRaceUnderWay();
        StreetCar car = RaceTests.Data.CurObjs[3].GetComponent<StreetCar>();
        Transform bike = RaceTests.Data.CurObjs[0].transform;
        // Near the taxi, holding the HUD's right steer button takes the bike out of its lane, up to
        // the road's right edge (4.5 m) and no further; it passes the taxi without a hit.
        Assert.True(TestWorld.RunUntil(() => car.transform.position.z - TriggerInterface.getCarTotalDis(0) < 60f, 600));
        UICamera.Press(RaceTests.Widget("UILogicHUD", "steerRight"), true);
        Assert.True(TestWorld.RunUntil(() => TriggerInterface.getCarTotalDis(0) > car.transform.position.z + 10f, 700));
        Assert.Equal(4.5f, bike.position.x, 3);
        Assert.Equal(0, RaceTests.Data.m_collisionCount);
        Assert.Equal(1, RaceTests.Data.m_overtakeStreetCarTotalCount);
    }

    [Fact]
    public void A_boosting_bike_rams_the_street_car_away_and_keeps_its_speed()
    {
        TrafficRaceUnderWay();
        StreetCar car = RaceTests.Data.CurObjs[3].GetComponent<StreetCar>();
        Assert.True(TestWorld.RunUntil(() => RaceTests.Core.CanBoost && car.transform.position.z - TriggerInterface.getCarTotalDis(0) < 60f, 600));
        UICamera.Click(RaceTests.Widget("UILogicHUD", "boostBtn_R"));

        // The bike's trigger sphere meets the car: the car is knocked out of the lane (it stops
        // following its physics) and counts as a bump; the bike loses no speed.
        Assert.True(TestWorld.RunUntil(() => RaceTests.Data.m_totalBump == 1, 300));
        float speed = PhysicsInterface.getVel(0);
        Vector3 knocked = car.transform.position;
        TestWorld.RunUntil(() => false, 15);
        Assert.True(PhysicsInterface.getVel(0) >= speed);
        Assert.Equal(knocked, car.transform.position);
        // Once its reset time is over the car drives on at its physics position.
        Assert.True(TestWorld.RunUntil(() => car.transform.position.z > knocked.z, 200));
        Assert.Equal(1, RaceTests.Data.m_totalBump);
    }

    [Theory]
    [InlineData(0, 0)]
    [InlineData(1, 10)]
    public void Only_the_absorb_suit_pulls_in_a_pickup_off_the_bikes_line(int suit, int money)
    {
        TrafficRaceUnderWay(suit);
        // The first pickup (200 m) moved 12 m aside: out of the bike's reach, within the Speed Suit's 20 m.
        Transform pickup = SingletonMonoBehaviour<ColliderTriggerManager>.Singleton.colliderItemList[0].transform;
        pickup.position = pickup.position + new Vector3(12f, 0f, 0f);
        Assert.True(TestWorld.RunUntil(() => TriggerInterface.getCarTotalDis(0) > 220f, 600));
        Assert.Equal(money, SingletonClass<PlayerRunTimeData>.Singleton.TotalInGameMoneyReward);
    }
}
