// Stand-in for the game maker's ad SDK (namespace ZALDATO): a promoted-game icon's data.
using UnityEngine;

namespace ZALDATO
{
    public class GameItem : MonoBehaviour
    {
        public int id;
        public int indexIcon;
        public string imageUrl;
        public string uri;
    }
}
