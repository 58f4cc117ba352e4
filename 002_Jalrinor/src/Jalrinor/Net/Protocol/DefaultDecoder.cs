/*
 * Decodes received bytes as UTF-8 text, returning a string.
 */
using UnityEngine;

namespace jalriNor.Net.Protocol {
	public class DefaultDecoder : AbsDecoder {
		public override object Decode(byte[] bytes) {
			return System.Text.Encoding.UTF8.GetString(bytes);
		}

	}
}
