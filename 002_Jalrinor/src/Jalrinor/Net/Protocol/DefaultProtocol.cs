/*
 * A single protocol that sends and receives plain UTF-8 text.
 */
namespace jalriNor.Net.Protocol {
	public class DefaultProtocol : SingleProtocol {
		public DefaultProtocol() : base(new DefaultEncoder(), new DefaultDecoder()) { }
	}
}
