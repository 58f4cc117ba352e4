/*
 * Base for encoders that turn objects into bytes, with helpers converting between an int and four
 * little-endian bytes.
 */
namespace jalriNor.Net.Protocol {
	public abstract class AbsEncoder {
		public abstract byte[] Encode(object obj);

		public static byte[] LittleEndian(int i) {
			byte[] intBuffer = new byte[4];
			//高字节对调1234对换成4321
			intBuffer[0] = (byte) ((0xFF & i));
			intBuffer[1] = (byte) (((0xFF00 & i) >> 8));
			intBuffer[2] = (byte) (((0xFF0000 & i) >> 16));
			intBuffer[3] = (byte) (((0xFF000000 & i) >> 24&0x0FF));    //  >>> 无符号右移
			return intBuffer;
		}

		public static int LittleEndian(byte[] bytes) {
			// bytes[0] is the lowest byte. Fewer than four bytes throws, and a top byte of 0x80 or
			// more gives a negative int.
			return (bytes[3]<<24) | (bytes[2]<<16) | (bytes[1]<<8) | (bytes[0]);
		}
	}
}
