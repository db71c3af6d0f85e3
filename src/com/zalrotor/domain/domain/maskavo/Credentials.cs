/*
 * What a credential is good for: associating an account, being a player's credential, and
 * saying hello as a welcome.
 */
namespace com.zalrotor.domain.domain.maskavo
{
    public interface AssociateCredential { }

    public interface PlayerCredential { }

    public interface WelcomeCredential { }
}
