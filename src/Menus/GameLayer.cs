/*
 * Base for each screen: runLayer receives the previous layer's msg, and the layer sets its own
 * msg.nextLayerIndex to choose which screen runs next.
 */
using System;

namespace Menus
{
    public abstract class GameLayer
    {
        protected Graphics.Layer buffer;
        protected Graphics.Sprite cursor1;
        protected Graphics.Sprite cursor2;

        protected Boolean exit = false;//abort flag...

        public class LayerArgs
        {
            public int nextLayerIndex = 0;
            public int dataI = 0;
            public object obj = null;
            public string dataS = "";
        }

        //this is also used to control game flow...
        public LayerArgs msg = new LayerArgs();

        public abstract void runLayer(LayerArgs sender);
    }
}
