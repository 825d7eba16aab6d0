/*
 * Holds a copy type number, which is 4 unless set otherwise, and a check-box flag that starts
 * false.
 */
namespace ZallaRia.bean
{
    public class CopyTypeBean
    {
        private int copyType = 4;
        public int CopyType
        {
            get { return this.copyType; }
            set { this.copyType = value; }
        }

        private bool checkBox = false;

        public bool CheckBox
        {
            get { return this.checkBox; }
            set { this.checkBox = value; }
        }

        

    }
}
