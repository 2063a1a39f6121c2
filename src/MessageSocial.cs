using Soomla.Profile;

//Message for social login and logout
public class MessageSocial : EventMessage {
	public Provider provider;

	public MessageSocial(Provider provider) {
		this.provider = provider;
	}
}
