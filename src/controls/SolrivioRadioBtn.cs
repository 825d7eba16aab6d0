/*
 * Builds radio buttons and one check box as SolrivioPictureBox controls on a parent UserControl,
 * placing each at a fixed position chosen by its id. It keeps the boxes so their SELECTED state
 * can be read or flipped by id. addRadioBox must run for an id before getSelected or selected can
 * find it; for an unknown id, getSelected returns false and selected does nothing. selected flips
 * only the matching box and leaves the others alone, so any one-of-many behaviour has to come from
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ZallaRia.common;
using ZallaRia.Properties;

namespace ZallaRia.controls
{
    public class SolrivioRadioBtn
    {
        /// <summary>
        /// Keyed by id, so a repeated id in addRadioBox throws from Dictionary.Add.
        /// </summary>
        private Dictionary<CommCtrl.Id, SolrivioPictureBox> dictionary = new Dictionary<CommCtrl.Id, SolrivioPictureBox>();
        /// <summary>
        /// Searched in insertion order by getSelected and selected.
        /// </summary>
        private List<SolrivioPictureBox> list = new List<SolrivioPictureBox>();
        public SolrivioRadioBtn()
        {
        }

        public bool getSelected(CommCtrl.Id id)
        {
            bool isSelected = false;
            // Linear scan in which the first box with a matching id wins.
            foreach (SolrivioPictureBox item in list)
            {
                if (id == item.ID)
                {
                    isSelected = item.SELECTED;
                    break;
                }
            }
            return isSelected;
        }

        public void selected(CommCtrl.Id id)
        {
            // Every box with this id is toggled. Because a duplicate id throws in addRadioBox
            // before it reaches the list, that is at most one box.
            foreach (SolrivioPictureBox item in list)
            {
                if (id == item.ID)
                {
                    if (item.SELECTED)
                    {
                        item.SELECTED = false;
                    }
                    else
                    {
                        item.SELECTED = true;
                    }
                }
            }
        }
        public void addRadioBox(UserControl parent, CommCtrl.Id id, SolrivioPictureBox.PicEventHandler handler,bool selected)
        {

            Point point = new Point();
            SolrivioPictureBox radBtn = new SolrivioPictureBox();
            radBtn.Size = new Size(20, 20);
            // An id with no branch here keeps the default point (0, 0).
            if (id == CommCtrl.Id.ID_SETTING_RADIO_PICTURE_STREAM)
            {
                point.X = 254;
                point.Y = 349;
            }
            else if (id == CommCtrl.Id.ID_SETTING_RADIO_PICTURE_SHARE)
            {
                point.X = 291;
                point.Y = 349;
            }
            else if (id == CommCtrl.Id.ID_SETTING_RADIO_MUSIC_STREAM)
            {
                point.X = 254;
                point.Y = 387;
            }
            else if (id == CommCtrl.Id.ID_SETTING_RADIO_MUSIC_SHARE)
            {
                point.X = 291;
                point.Y = 387;
            }
            else if (id == CommCtrl.Id.ID_SETTING_RADIO_VIDEO_STREAM)
            {
                point.X = 254;
                point.Y = 426;
            }
            else if (id == CommCtrl.Id.ID_SETTING_RADIO_VIDEO_SHARE)
            {
                point.X = 291;
                point.Y = 426;
            }
            else if (id == CommCtrl.Id.ID_SETTING_RADIO_DOCUMENT_SHARE)
            {
                point.X = 291;
                point.Y = 465;
             }
            else if (id == CommCtrl.Id.ID_SETTING_RADIO_ARCHIVE_SHARE)
            {
                point.X = 291;
                point.Y = 503;
            }
            // A separate if, not part of the chain above. The check-box id gets its own position
            // and the check images, and every other id gets the radio images.
            if (id == CommCtrl.Id.ID_COPY_CHECK_BOX_BTN)
            {
                point.X = 229;
                point.Y = 168;
                // Normal and focus share one image, and pressed and selected share another, so
                // hovering shows no change.
                radBtn.setImage(Resources.icon_check_box, Resources.icon_check_box, Resources.icon_check, Resources.icon_check);
            }
            else
            {
                radBtn.setImage(Resources.radio_nor_btn, Resources.radio_over_btn, Resources.radio_sel_btn, Resources.radio_sel_btn);
            }
            radBtn.Location = point;
            radBtn.EventHandler += new SolrivioPictureBox.PicEventHandler(handler);
            // Comes after setImage so the SELECTED setter has images to show. Before that call it
            // would set a null image.
            radBtn.SELECTED = selected;
            // With KEEP_STATE false, a selected box still responds to presses and notifies the
            // handler.
            radBtn.KEEP_STATE = false;
            radBtn.ID = id;
            parent.Controls.Add(radBtn);
            dictionary.Add(id, radBtn);
            list.Add(radBtn);
        }
        public void clickButton(CommCtrl.Id id)
        {
            Console.WriteLine("click");
        }
    }
}
