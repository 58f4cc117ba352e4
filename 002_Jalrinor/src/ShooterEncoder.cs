/*
 * Serializes a ShooterRequest protobuf message and puts its byte length in front as a four-byte
 * little-endian integer. That length-prefixed array is the whole return value.
 */
using System.Linq;
using Google.ProtocolBuffers;
using com.veltevia.gameserver.shooter;
using jalriNor.Net.Protocol;

public class ShooterEncoder : AbsEncoder
{
    public ShooterEncoder()
    {
    }

    public override byte[] Encode(object obj)
    {
        byte[] body = null;

        if (obj is GeneratedMessageLite<ShooterRequest, ShooterRequest.Builder>)
        {
            var data = (GeneratedMessageLite<ShooterRequest, ShooterRequest.Builder>)obj;
            body = data.ToByteArray();
        }

        // For example, a 300-byte body gives the length bytes 2C 01 00 00.
        byte[] length = ToLittleEndianByte(body.Length);

        byte[] package = length.Concat(body).ToArray();

        return package;
    }

    private byte[] ToLittleEndianByte(int data)
    {
        byte[] result = new byte[4];
        // The byte cast alone keeps the lowest 8 bits, so this byte needs no mask.
        result[0] = (byte) data;
        result[1] = (byte) ((data >> 8) & 0xFF);
        result[2] = (byte) ((data >> 16) & 0xFF);
        result[3] = (byte) ((data >> 24) & 0xFF);

        return result;
    }
}
