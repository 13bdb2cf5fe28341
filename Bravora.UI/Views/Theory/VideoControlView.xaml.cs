using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Bravora.UI.Common.Scripts;

namespace Bravora.UI.Views.Theory
{
    /// <summary>
    /// Логика взаимодействия для VideoControlView.xaml
    /// </summary>
    public partial class VideoControlView : UserControl {
        //--- Logic stuff ---//

        private bool mediaPlayerIsPlaying;
        /// <summary>
        /// While true, timer_Tick leaves the slider alone so it does not pull the thumb away from
        /// the user.
        /// </summary>
        private bool userIsDraggingSlider;
        /// <summary>
        /// While true, timer_Tick is moving the slider to the player's position, and
        /// Slider_ValueChanged does not seek the player to where it already is.
        /// </summary>
        private bool timerIsMovingSlider;
        /// <summary>
        /// Set on Loaded and released on Unloaded, so a view loaded again does not leave a timer
        /// or its actions behind.
        /// </summary>
        private DispatcherTimer timer;
        private ViewModels.Theory.VideoControlViewModel loadedViewModel;

        //--- Local Grid logic stuff ---//
        private bool controlGridIsVisible = false;
        /// <summary>
        /// Starting volume 1 matches SliderVolume's default Value, so the slider and the player
        /// agree before the user moves it.
        /// </summary>
        public VideoControlView() {
            InitializeComponent();

            VideoPlayer.Volume = 1;
            VideoPlayer.MediaFailed += Player_MediaFailed;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Subscribes on Loaded rather than in the constructor because DataContext comes from the
        /// parent's binding. A returning view seeks to the position saved in the view model and
        /// resumes playing.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e) {
            loadedViewModel = DataContext as ViewModels.Theory.VideoControlViewModel;
            loadedViewModel.AutoPlayAction += AutoPlay;
            loadedViewModel.PauseAction += Pause;
            loadedViewModel.UpdatePositionAction += UpdateVideoPosition;
            // Показать видео с позиции
            if ((DataContext as ViewModels.Theory.VideoControlViewModel).Source != null) {
                // The position must be set before Play_Executed so playback resumes where the view
                // model left off rather than at zero.
                VideoPlayer.Position = (DataContext as ViewModels.Theory.VideoControlViewModel).Position;
                Play_Executed(this, null);
            }

            // Таймер для обновления информации о воспроизведении
            timer = new DispatcherTimer {Interval = TimeSpan.FromSeconds(1)};
            timer.Tick += timer_Tick;
            timer.Start();
            // Если мы не наводимся на плеер, хайдим контроллы
            if (!this.ControlGrid.IsMouseOver)
            {
                // Starts with the controls hidden unless the pointer is already over them. The
                // handler ignores its event args, so null is fine here.
                this.ControlGrid_MouseLeave(this, null);
            }

        }

        /// <summary>
        /// Undoes OnLoaded: the timer stops and the view model's actions leave this view.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e) {
            timer.Stop();
            loadedViewModel.AutoPlayAction -= AutoPlay;
            loadedViewModel.PauseAction -= Pause;
            loadedViewModel.UpdatePositionAction -= UpdateVideoPosition;
        }

        private void AutoPlay() => Play_Executed(this, null);

        private void Pause() => Pause_Executed(this, null);

        /// <summary>
        ///     UpdateVideoPosition - обновление позиции видео
        /// </summary>
        private void UpdateVideoPosition(TimeSpan pos) {
            if (VideoPlayer.Source == null) return;
            VideoPlayer.Position = pos;
        }

        //--- MediaPlayer specific functions-- /

        /// <summary>
        ///     MediaFailed - обработка ненайденных видео
        /// </summary>
        private void Player_MediaFailed(object sender, ExceptionRoutedEventArgs e) {
            (DataContext as Common.BaseViewModel).Messenger.Send(new Common.InfoDialogMessage(e.ErrorException.Message));
        }

        /// <summary>
        ///     Таймер - состояние видеоплеера
        /// </summary>
        private void timer_Tick(object sender, EventArgs e) {
            if (mediaPlayerIsPlaying && VideoPlayer.Source == null) {
                UpdateMediaState(false);
            }
            // NaturalDuration has a TimeSpan only once the media has opened, so the slider range
            // is set on a later tick.
            if (VideoPlayer.Source != null && VideoPlayer.NaturalDuration.HasTimeSpan && !userIsDraggingSlider) {
                timerIsMovingSlider = true;
                Slider.Minimum = 0;
                Slider.Maximum = VideoPlayer.NaturalDuration.TimeSpan.TotalSeconds;
                Slider.Value = VideoPlayer.Position.TotalSeconds;
                timerIsMovingSlider = false;
                (DataContext as ViewModels.Theory.VideoControlViewModel).Position = VideoPlayer.Position;
                // Whole seconds are compared, so the end is reached within the last second. For
                // example, position 59.4 and maximum 59.9 both give 59, which stops playback and
                // returns it to the start.
                if ((int) Slider.Value == (int) Slider.Maximum) {
                    Stop_Executed(sender, null);
                }
            }
        }

        /// <summary>
        ///     Проигрывание видеотеки
        /// </summary>
        private void Play_Executed(object sender, RoutedEventArgs routedEventArgs) {
            // Without a source this does nothing, so the state stays not playing and the Play
            // button remains shown.
            if (VideoPlayer == null || VideoPlayer.Source == null) return;
            VideoPlayer.Play();
            UpdateMediaState(true);
        }

        /// <summary>
        ///     Пауза
        /// </summary>
        private void Pause_Executed(object sender, RoutedEventArgs routedEventArgs) {
            // Guarded so the button state is only switched when something is actually playing.
            if (mediaPlayerIsPlaying == false) return;
            VideoPlayer.Pause();
            UpdateMediaState(false);
        }

        /// <summary>
        ///     Стоп
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Stop_Executed(object sender, ExecutedRoutedEventArgs e) {
            if (mediaPlayerIsPlaying == false) return;
            VideoPlayer.Stop();
            UpdateMediaState(false);
        }

        /// <summary>
        ///     Обновление состояния видеопроигрывания
        /// </summary>
        public void UpdateMediaState(bool isPlaying) {
            mediaPlayerIsPlaying = isPlaying;
            // The button for the inactive state is Collapsed, and the active one is Visible or
            // Hidden depending on hover. MouseEnter and MouseLeave only swap Visible and Hidden,
            // so a Collapsed button stays out of view.
            ButtonPause.Visibility = mediaPlayerIsPlaying ? controlGridIsVisible ? Visibility.Visible : Visibility.Hidden : Visibility.Collapsed;
            ButtonPlay.Visibility = mediaPlayerIsPlaying ? Visibility.Collapsed : controlGridIsVisible ? Visibility.Visible : Visibility.Hidden;
        }

        //--- Slider methods ---//

        /// <summary>
        ///     Slider_DragStarted - Когда пользователь переносит ползунок
        /// </summary>
        private void Slider_DragStarted(object sender, DragStartedEventArgs e) {
            // Pausing while dragging stops playback from moving the position under the thumb.
            userIsDraggingSlider = true;
            Pause_Executed(this, null);
        }

        /// <summary>
        ///     Slider_DragCompleted - Когда пользователь переносит ползунок
        /// </summary>
        private void Slider_DragCompleted(object sender, DragCompletedEventArgs e) {
            // Если мы отпустили ползунок, сохраняем позицию видеопроигрывателя
            userIsDraggingSlider = false;
            // Seeks to the released thumb value and then resumes, even if the video was paused
            // before the drag.
            VideoPlayer.Position = TimeSpan.FromSeconds(Slider.Value);
            Play_Executed(this, null);
        }

        /// <summary>
        ///     Slider_ValueChanged - Изменение позиции ползунка
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            // Обновление позиции видеопроигрывания в зависимости от слайдера
            if (timerIsMovingSlider) return;
            VideoPlayer.Position = TimeSpan.FromSeconds(Slider.Value);
        }

        /// <summary>
        ///     SliderVolume_ValueChanged - Изменение громкости
        /// </summary>
        private void SliderVolume_ValueChanged(object sender,
            RoutedPropertyChangedEventArgs<double> e) {
            this.VideoPlayer.Volume = SliderVolume.Value;
            // Icon bands are 0.8 and above, 0.4 up to 0.8, above 0 up to 0.4, and exactly 0 for
            // muted.
            if (SliderVolume.Value >= 0.8)
                this.ImageVolume.Source = new BitmapImage(new Uri(Paths.Images.Volume3));
            else if (SliderVolume.Value >= 0.4)
                this.ImageVolume.Source = new BitmapImage(new Uri(Paths.Images.Volume2));
            else if(SliderVolume.Value > 0)
                this.ImageVolume.Source = new BitmapImage(new Uri(Paths.Images.Volume1));
            else
                this.ImageVolume.Source = new BitmapImage(new Uri(Paths.Images.VolumeOff));
        }

        #region Local Grid methods

        /// <summary>
        ///     ControlGrid_MouseEnter - При наведении мышью на плеер
        /// </summary>
        private void ControlGrid_MouseEnter(object sender, MouseEventArgs e) {
            // Нельзя показывать, если нет видео
            if (VideoPlayer.Source == null)
                return;
            
            // The flag is set before the loop so that UpdateMediaState, called later, shows the
            // active button as Visible instead of Hidden.
            controlGridIsVisible = true;
            // Only Hidden children are revealed. Collapsed ones, such as the inactive play or
            // pause button, are left untouched.
            for (int i = ControlGrid.Children.Count -1; i >= 0; i--) {
                if (ControlGrid.Children[i].Visibility == Visibility.Hidden) {
                    ControlGrid.Children[i].Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        ///     ControlGrid_MouseLeave - При убирании мыши с плеера
        /// </summary>
        private void ControlGrid_MouseLeave(object sender, MouseEventArgs e) {
            controlGridIsVisible = false;
            for (int i = ControlGrid.Children.Count - 1; i >= 0; i--)
            {
                // Only Visible children are hidden, so the Collapsed state of the inactive button
                // is kept.
                if (ControlGrid.Children[i].Visibility == Visibility.Visible)
                {
                    ControlGrid.Children[i].Visibility = Visibility.Hidden;
                }
            }
        }

        #endregion

        #region Button states

        /// <summary>
        ///     ChangeVideoState_Click - Нажатие на big play button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangeVideoState_Click(object sender, RoutedEventArgs e) {
            // With no source the big button does nothing. Otherwise it toggles between play and
            // pause based on the tracked state.
            if (VideoPlayer.Source != null) {
                if (mediaPlayerIsPlaying)
                    Pause_Executed(this, null);
                else
                    Play_Executed(this, null);
            }
        }

        #endregion
    }
}
