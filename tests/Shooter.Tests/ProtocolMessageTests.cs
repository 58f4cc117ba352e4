/*
 * Tests ShooterProtocol's framing in both directions. Encode puts four fixed header bytes and a
 * four-byte little-endian body length before the request's bytes. Decode takes a length-prefixed
 * response and returns the parsed message, or null when the body is a cut-off message, even when
 * the length field matches the shortened body.
 */
using System.Linq;
using com.veltevia.gameserver.shooter;
using jalriNor.Net.Protocol;
using Xunit;

public class ProtocolMessageTests : EngineFixture
{
    [Fact]
    public void RequestIsFramedWithTheShooterHeaderAndLengthAndParsesBack()
    {
        ShooterResponse.Types.Consume.Builder consume = new ShooterResponse.Types.Consume.Builder();
        consume.ItemId = "item02";
        consume.ItemCount = 3;
        ShooterRequest.Builder builder = new ShooterRequest.Builder();
        builder.Code = ShooterClient.SHOOTER_SHOP_CONSUME;
        builder.Session = "s-42";
        builder.Consume = consume.Build();

        byte[] package = new ShooterProtocol().Encode(builder.Build());

        // The first four bytes are the fixed header.
        Assert.Equal(new byte[] { 1, 5, 1, 0 }, package.Take(4));
        // Bytes 4 to 7 hold the body length, which is the package length minus the 8 leading
        // bytes; for example, a 30-byte package carries 22 there.
        Assert.Equal(package.Length - 8, AbsEncoder.LittleEndian(package.Skip(4).Take(4).ToArray()));
        ShooterRequest request = ShooterRequest.ParseFrom(package.Skip(8).ToArray());
        Assert.Equal(ShooterClient.SHOOTER_SHOP_CONSUME, request.Code);
        Assert.Equal("s-42", request.Session);
        Assert.Equal("item02", request.Consume.ItemId);
        Assert.Equal(3, request.Consume.ItemCount);
    }

    // The answer as the server frames it: a 4-byte little-endian length, then the message.
    static byte[] Frame(byte[] body)
    {
        // Unlike a request, a response has no header bytes, only the length of its body.
        return AbsEncoder.LittleEndian(body.Length).Concat(body).ToArray();
    }

    [Fact]
    public void ResponseWithEnemiesAndRewardsDecodesWholeAndATruncatedOneDecodesToNull()
    {
        // Builders reused after Build(), as NetState's and ShooterSceneParam's debug answers do.
        ShooterResponse.Types.Reward.Builder reward = new ShooterResponse.Types.Reward.Builder();
        ShooterResponse.Types.Rewards.Builder rewards = new ShooterResponse.Types.Rewards.Builder();
        reward.ItemId = "item01";
        reward.ItemCount = 10;
        rewards.AddReward(reward.Build());
        reward.ItemId = "PVP_01";
        reward.ItemCount = 1;
        // Building again after changing the fields gives a second message, and the first is kept
        // unchanged.
        rewards.AddReward(reward.Build());
        ShooterResponse.Types.ShooterUser.Builder user = new ShooterResponse.Types.ShooterUser.Builder();
        ShooterResponse.Types.ShooterEnemies.Builder enemies = new ShooterResponse.Types.ShooterEnemies.Builder();
        user.Name = "Me";
        user.Rank = 12L;
        // The player is built before Rewards is set, which is why its decoded Rewards is null.
        ShooterResponse.Types.ShooterUser player = user.Build();
        user.Rewards = rewards.Build();
        user.Name = "Enemy1";
        // An empty string still counts as set, so both enemies report HasChallengers.
        user.Challengers = string.Empty;
        enemies.AddEnemies(user.Build());
        user.Name = "Enemy2";
        // Enemy1 keeps the rank 12 left over from the player, and only Enemy2 gets -1; the
        // negative value has to survive the round trip.
        user.Rank = -1L;
        enemies.AddEnemies(user.Build());
        ShooterResponse.Builder builder = new ShooterResponse.Builder();
        builder.Code = ShooterResponseCode.RESPONSE_RESULT_LOGIN;
        builder.Session = "s-42";
        builder.Player = player;
        builder.Enemies = enemies.Build();
        byte[] body = builder.Build().ToByteArray();
        ShooterProtocol protocol = new ShooterProtocol();

        ShooterResponse response = (ShooterResponse)protocol.Decode(Frame(body));

        Assert.Equal(ShooterResponseCode.RESPONSE_RESULT_LOGIN, response.Code);
        Assert.Equal("s-42", response.Session);
        Assert.Equal("Me", response.Player.Name);
        Assert.Null(response.Player.Rewards);
        Assert.False(response.Player.HasChallengers);
        Assert.False(response.HasRewards);
        Assert.Equal(new[] { "Enemy1", "Enemy2" }, response.Enemies.EnemiesList.Select(e => e.Name));
        Assert.Equal(new[] { 12L, -1L }, response.Enemies.EnemiesList.Select(e => e.Rank));
        ShooterResponse.Types.ShooterUser enemy = response.Enemies.EnemiesList[1];
        Assert.True(enemy.HasChallengers);
        Assert.Equal(new[] { "item01", "PVP_01" }, enemy.Rewards.RewardList.Select(r => r.ItemId));
        // The second reward, "PVP_01", with its count of 1.
        Assert.Equal(1, enemy.Rewards.GetReward(1).ItemCount);

        // Frame uses the shortened length, so the null comes from the cut-off message itself, not
        // from a length mismatch.
        Assert.Null(protocol.Decode(Frame(body.Take(body.Length - 3).ToArray())));
    }
}
