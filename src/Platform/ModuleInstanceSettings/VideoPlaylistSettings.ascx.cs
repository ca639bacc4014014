/*
 * Edits a video playlist module: autoplay flag, autoplay timeout, autoplay text, player Id and an
 * ordered list of videos. Each list box item shows a video's name and carries that video,
 * serialized as JSON, in its value. The add, remove, up and down buttons therefore only rearrange
 * items, and OnSave concatenates their values. OnInit calls base.OnInit first, then reads stored
 * settings by name, placing each value in its control and the setting Id in a hidden field. OnSave
 * validates first and skips saving entirely on failure.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Web.UI.Articles;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class VideoPlaylistSettings : DialogSettingBase
    {
        private ModuleService _moduleService = ServiceFactory.CreateService<ModuleService>();

        public override string Title { get => "Video Playlist"; }

        #region events

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // When Settings is null, every control keeps its markup default.
            if (Settings != null)
            {
                foreach (var modelInstanceSetting in Settings)
                {
                    switch (modelInstanceSetting.Name)
                    {
                        case "VideoPLayListEnableAutoPlay":
                            SetCheckBoxState(EnableAutoPlayChkBox, EnableAutoPlayHdn, modelInstanceSetting);
                            break;

                        case "VideoPLayListAutoPlayTimeout":
                            AutoPlayTimeoutTxtBox.Text = modelInstanceSetting.Value;
                            AutoPlayTimeoutHdn.Value = modelInstanceSetting.Id.ToString(CultureInfo.InvariantCulture);
                            break;

                        case "VideoPLayListAutoPlayText":
                            AutoPlayTextTxtBox.Text = modelInstanceSetting.Value;
                            AutoPlayTextHdn.Value = modelInstanceSetting.Id.ToString(CultureInfo.InvariantCulture);
                            break;

                        case "VideoPLayListVideoList":
                            // Replaces the list box contents with the stored videos.
                            LoadVideoList(modelInstanceSetting.Value);
                            VideoPlayListVideoListHdn.Value = modelInstanceSetting.Id.ToString(CultureInfo.InvariantCulture);
                            break;

                        case "VideoPLayListPlayerId":
                            PlayerIdTxtBox.Text = modelInstanceSetting.Value;
                            PlayerIdHdn.Value = modelInstanceSetting.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                    }
                }
            }
        }

        public override void OnSave()
        {
            if (ValidateForm())
            {
                AddModuleSettingToCollection(EnableAutoPlayHdn.Value, "VideoPLayListEnableAutoPlay", GetCheckBoxState(EnableAutoPlayChkBox));
                // Text values are trimmed before saving, while ValidateForm checks the untrimmed
                // text.
                AddModuleSettingToCollection(AutoPlayTimeoutHdn.Value, "VideoPLayListAutoPlayTimeout", AutoPlayTimeoutTxtBox.Text.Trim());
                AddModuleSettingToCollection(AutoPlayTextHdn.Value, "VideoPLayListAutoPlayText", AutoPlayTextTxtBox.Text.Trim());
                AddModuleSettingToCollection(PlayerIdHdn.Value, "VideoPLayListPlayerId", PlayerIdTxtBox.Text.Trim());
                AddModuleSettingToCollection(VideoPlayListVideoListHdn.Value, "VideoPLayListVideoList", GetVideoListJson());
                base.OnSave();
            }
        }

        /// <summary>
        /// Builds the stored list by placing each item's JSON value, followed by a comma, between
        /// square brackets, in list box order.
        /// </summary>
        private string GetVideoListJson()
        {
            string json = "[";
            foreach (ListItem item in VideoListListBox.Items)
            {
                json += item.Value + ",";
            }

            json += "]";

            return json;
        }

        private void LoadVideoList(string videoListJson)
        {
            JsonSerializer serializer = new JsonSerializer();
            // A JSON null deserializes to null. That is replaced by an empty list, so the list box
            // is simply cleared.
            var videoList = JsonConvert.DeserializeObject<List<VideoPlayListVideo>>(videoListJson) ?? new List<VideoPlayListVideo>();
            LoadVideoListListBox(videoList, true);
        }

        protected void RemoveVideoBtn_Click(object sender, EventArgs e)
        {
            // Nothing happens when no item is selected.
            if (VideoListListBox.SelectedIndex != -1)
            {
                VideoListListBox.Items.RemoveAt(VideoListListBox.SelectedIndex);
            }
        }

        protected void UpVideoBtn_Click(object sender, EventArgs e)
        {
            // Skips the case of no selection and the top item. Example: with four items and index
            // 2 selected, the item is removed and reinserted at index 1.
            if (VideoListListBox.SelectedIndex != -1 && VideoListListBox.SelectedIndex != 0)
            {
                int insertIndex = VideoListListBox.SelectedIndex - 1;
                ListItem itemToMove = VideoListListBox.Items[VideoListListBox.SelectedIndex];
                VideoListListBox.Items.RemoveAt(VideoListListBox.SelectedIndex);
                VideoListListBox.Items.Insert(insertIndex, itemToMove);
            }
        }

        protected void DownVideoBtn_Click(object sender, EventArgs e)
        {
            // Skips the case of no selection and the last item. Example: with four items and index
            // 1 selected, removal shifts the next item to index 1, and reinserting at 2 puts the
            // moved item after it.
            if (VideoListListBox.SelectedIndex != -1 && VideoListListBox.SelectedIndex != VideoListListBox.Items.Count - 1)
            {
                int insertIndex = VideoListListBox.SelectedIndex + 1;
                ListItem itemToMove = VideoListListBox.Items[VideoListListBox.SelectedIndex];
                VideoListListBox.Items.RemoveAt(VideoListListBox.SelectedIndex);
                VideoListListBox.Items.Insert(insertIndex, itemToMove);
            }
        }

        protected void VideoAddBtn_Click(object sender, EventArgs e)
        {
            // The fields are taken as typed, with no trimming and no check for empty values.
            var video = new VideoPlayListVideo { Name = VideoNameTxtBox.Text, Id = VideoIdTxtBox.Text, Image = VideoThumbnailLinkTxtBox.Text };
            // initialize is false here, so the new video is appended after the existing items.
            LoadVideoListListBox(new List<VideoPlayListVideo> { video });
            VideoNameTxtBox.Text = string.Empty;
            VideoIdTxtBox.Text = string.Empty;
            VideoThumbnailLinkTxtBox.Text = string.Empty;
        }

        /// <summary>
        /// With initialize true, the list box is cleared first. Each video becomes an item whose
        /// text is its Name and whose value is the whole object serialized to JSON, which
        /// GetVideoListJson later reads back.
        /// </summary>
        private void LoadVideoListListBox(List<VideoPlayListVideo> videoList, bool initialize = false)
        {
            if (initialize)
            {
                VideoListListBox.Items.Clear();
            }

            foreach (var video in videoList)
            {
                VideoListListBox.Items.Add(new ListItem(video.Name, JsonConvert.SerializeObject(video)));
            }
        }

        #endregion events

        private bool ValidateForm()
        {
            bool result = true;
            // Timeout and player Id are checked only when autoplay is on. Both checks run, so both
            // messages can be set in one save.
            if (EnableAutoPlayChkBox.Checked)
            {
                int value;
                // int.TryParse accepts values such as "5" or "-3" but rejects "5s" or an empty
                // box.
                if (!int.TryParse(AutoPlayTimeoutTxtBox.Text, out value))
                {
                    NotifyHelper.SetMessage("Autoplay Timeout value should be numeric", "error");
                    result = false;
                }

                if (string.IsNullOrEmpty(PlayerIdTxtBox.Text))
                {
                    NotifyHelper.SetMessage("Enter Player Id", "error");
                    result = false;
                }
            }

            return result;
        }
    }
}
