/*
 * Serializable record holding a game's name, link and image link.
 */
using System;
using UnityEngine;

namespace ZALDATO
{
    [Serializable]
    public class MoreGame
    {

        public string gameName;
        public string gameLink;
        public string imageLink;

    }
}
