/*
 * Encodes any object as the UTF-8 bytes of its ToString().
 */
using UnityEngine;

namespace jalriNor.Net.Protocol {
	public class DefaultEncoder : AbsEncoder {
		public override byte[] Encode(object obj) {
			return System.Text.Encoding.UTF8.GetBytes(obj.ToString());
		}
	}
}
