/*
 * Protocol with one fixed encoder and decoder. Both Find methods ignore their argument and return
 * what the constructor stored.
 */
namespace jalriNor.Net.Protocol {
	public class SingleProtocol : AbsProtocol {
		protected AbsEncoder encoder;
		protected AbsDecoder decoder;
		
		public SingleProtocol(AbsEncoder encoder,AbsDecoder decoder) {
			this.encoder = encoder;
			this.decoder = decoder;
		}

		public override AbsEncoder FindEncoder(object obj) {
			return encoder;
		}

		public override AbsDecoder FindDecoder(byte[] bytes) {
			return decoder;
		}
	}
}
