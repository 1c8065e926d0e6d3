/*
 * Collects distinct scanned codes from a ZXing scanner. The view sets Result and executes
 * ScanCommand. The command pauses the flags, then queues work on the main thread that records a
 * code not already seen, optionally plays a sound, and increments TagCount. Only TagCount raises
 * PropertyChanged; IsAnalyzing and IsScanning change without notifying bindings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Plugin.SimpleAudioPlayer;
using RenlaLor.Helpers;
using Xamarin.Forms;
using ZXing;

namespace RenlaLor.ViewModels
{
    public class ZxingScannerViewModel : INotifyPropertyChanged
    {
        private bool _isAnalyzing = true;
        private bool _isScanning = true;
        private int _tagCount;
        private ISimpleAudioPlayer player;

        public ZxingScannerViewModel()
        {
            TagIds = new List<string>();

            TagCount = 0;

            // The sound is loaded once here, and the volume is set to full, so each accepted scan
            // only calls Play.
            player = CrossSimpleAudioPlayer.Current;
            player.Load("scan.wav");
            CrossSimpleAudioPlayer.Current.Volume = 1;
        }

        public Command ScanCommand
        {
            get
            {
                // The getter builds a new Command on every read.
                return new Command(() =>
                {
                    IsAnalyzing = false;
                    IsScanning = false;

                    // This block is queued, so the flags below can be set back to true before it
                    // runs. Result is read when it runs, not when the command fired.
                    Device.BeginInvokeOnMainThread(async () =>
                    {

                        // The match uses substring containment. With "12345" already stored, a
                        // scan of "234" counts as seen and is dropped. A null Result throws here.
                        if (!TagIds.Any(x => x.Contains(Result.Text)))
                        {
                            if (GlobalSettings.ScanSound)
                                CrossSimpleAudioPlayer.Current.Play();

                            TagIds.Add(Result.Text);
                            // The count grows only alongside an added code, so it stays equal to
                            // TagIds.Count unless TagIds is replaced.
                            TagCount += 1;
                        }

                    });

                    IsAnalyzing = true;
                    IsScanning = true;
                });
            }
        }

        public bool IsAnalyzing
        {
            get => _isAnalyzing;
            set
            {
                // No PropertyChanged is raised, so a bound view only sees the value it read when
                // binding.
                if (!Equals(_isAnalyzing, value))
                {
                    _isAnalyzing = value;
                }
            }
        }

        public bool IsScanning
        {
            get => _isScanning;
            set
            {
                if (!Equals(_isScanning, value))
                {
                    _isScanning = value;
                }
            }
        }

        public Result Result { get; set; }

        public List<string> TagIds { get; set; }

        public int TagCount
        {
            get => _tagCount;
            set
            {
                _tagCount = value;
                OnPropertyChanged("TagCount");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
