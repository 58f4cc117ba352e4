/*
 * Protocol base holding lists of encoders and decoders for subclasses.
 */
using System.Collections.Generic;

namespace jalriNor.Net.Protocol {
	public abstract class MultiProtocol : AbsProtocol {
		protected List<AbsEncoder> encoders;
		protected List<AbsDecoder> decoders;
	}
}
