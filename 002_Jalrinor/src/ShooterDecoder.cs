using System;
using jalriNor.Net.Protocol;
using com.veltevia.gameserver.shooter;
using Google.ProtocolBuffers;
using Dev;

public class ShooterDecoder : AbsDecoder
{
    public ShooterDecoder()
    {
    }

    public override object Decode(byte[] bytes)
    {
        try
        {
            ShooterResponse result = ShooterResponse.ParseFrom(bytes);
            return result;
        }
        catch (Exception e)
        {
            Log.E(e);
        }

        return null;
    }
}
