// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): the game only imports the namespace, and a namespace
// exists in a compiled library only through a type, hence this empty class.
namespace Firebase.Messaging
{
    public static class FirebaseMessaging { }
}
