/*
 * Defines the shooter protocol as one encoder, one decoder and a fixed four-byte header.
 * FindEncoder and FindDecoder ignore their argument and return those single instances. So every
 * outgoing object goes through ShooterEncoder and every incoming frame through ShooterDecoder.
 */
using System.Collections.Generic;
using Google.ProtocolBuffers;
using com.veltevia.gameserver.shooter;
using jalriNor.Net.Protocol;
using UnityEngine;

public class ShooterProtocol : jalriNor.Net.Protobuf.yXProtobufSocketProtocol
{
    public ShooterProtocol()
    {
        var shooterEnc = new ShooterEncoder();
        var dec = new ShooterDecoder();

        encoders = new List<AbsEncoder>();
        decoders = new List<AbsDecoder>();

        encoders.Add(shooterEnc);
        decoders.Add(dec);
    }

    // Package Define {VERSION_CODE, REQUEST_TYPE_SHOOTER, SHOOTER_ID, RESERVE, DATA }

    // Writing the Header
    public override byte[] GetHeader(object obj)
    {
        // The header is the same for every object: server version, shooter request type,
        // SHOOTER_DEFAULT and a zero reserve byte. Each constant must stay below 256 to fit in a
        // byte.
        byte[] header = new byte[4];
        header[0] = ShooterClient.SERVER_VERSION;
        header[1] = ShooterClient.REQUEST_TYPE_SHOOTER;
        header[2] = ShooterClient.SHOOTER_DEFAULT;
        header[3] = 0;

        return header;
    }

    public override AbsEncoder FindEncoder(object obj)
    {
        return (AbsEncoder)encoders[0];
    }

    public override AbsDecoder FindDecoder(byte[] bytes)
    {
        return (AbsDecoder)decoders[0];
    }
}
