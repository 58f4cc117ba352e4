/*
 * Parses a received byte array as a ShooterResponse protobuf. A parse failure is logged and yields
 * null, not an exception.
 */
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
            return ShooterResponse.ParseFrom(bytes);
        }
        catch (Exception e)
        {
            Log.E(e);
        }

        return null;
    }
}
