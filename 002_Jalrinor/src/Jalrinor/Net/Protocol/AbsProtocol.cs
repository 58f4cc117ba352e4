/*
 * Subclasses pick an encoder per object and a decoder per byte array; the default Encode and
 * Decode just delegate to them.
 */
namespace jalriNor.Net.Protocol {
	public abstract class AbsProtocol {
		public abstract AbsEncoder FindEncoder(object obj);

		public virtual byte[] Encode(object obj) {
			return FindEncoder(obj).Encode(obj);
		}

		public abstract AbsDecoder FindDecoder(byte[] bytes);
		public virtual object Decode(byte[] bytes) {
			return FindDecoder(bytes).Decode(bytes);
		}
	}
}
