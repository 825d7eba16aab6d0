/*
 * Holds a playback position, a volume, and a playing flag decoded from a received byte array.
 */
using System;

namespace ZallaRia.bean
{
    /*
     * 재생중인 정보를 담고 있는 Bean.
     *
     */

    class PlayBean
    {
        private int currentPosition;

        private int volume;

        private bool play;

        public int Position
        {
            get { return this.currentPosition; }
            set { this.currentPosition = value; }
        }

        public int Volume
        {
            get { return this.volume; }
            set { this.volume = value; }
        }

        public void setPlay(Byte[] bt)
        {
            // Only the first byte counts: zero means stopped and any other value means playing. An
            // empty array throws.
            if (bt[0] == 0)
            {
                this.play = false;
            }
            else
            {
                this.play = true;
            }
        }

        public bool isPlaying()
        {
            return this.play;
        }
    }
}
