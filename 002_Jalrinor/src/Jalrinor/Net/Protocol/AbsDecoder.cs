/*
 * Base for decoders that turn received bytes into an object.
 */
namespace jalriNor.Net.Protocol {
	public abstract class AbsDecoder {
		public abstract object Decode(byte[] bytes);
	}
}
