/*
 * Registers a ViewCell renderer for CustomViewCell that swaps the native cell's background when
 * the cell's selection changes. GetCellCore keeps the view it returns and that view's original
 * background in fields; OnCellPropertyChanged then switches between the cell's
 * SelectedItemBackgroundColor and that saved background. The fields always refer to the view from
 * the most recent GetCellCore call.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using caltaVo;
using seldeDor.ErrorManagment;
using seldeDor.Resources.layout.views.custom;
using seldeDor.utils;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using DX = seldeDor.ErrorManagment;
using EXP = System.Exception;

[assembly: Xamarin.Forms.ExportCell(typeof(seldeDor.Resources.layout.views.custom.CustomViewCell), typeof(seldeDor.Droid.Renderer.CustomViewCellRenderer_Android))]

namespace seldeDor.Droid.Renderer {
    /// <summary>
    /// It changes the visual on android to get a specific highlight when element is selected
    /// </summary>
    public class CustomViewCellRenderer_Android : ViewCellRenderer {
        private global::Android.Views.View _cellCore;
        private global::Android.Graphics.Drawables.Drawable _unselectedBackground;
        private bool _selected;

        protected override Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, ViewGroup parent, Context context) {
            _cellCore = base.GetCellCore(item, convertView, parent, context);

            // Each newly returned view starts unselected, and its current background is saved so
            // it can be restored after deselection.
            _selected = false;
            _unselectedBackground = _cellCore.Background;

            return _cellCore;
        }

        protected override void OnCellPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args) {
            base.OnCellPropertyChanged(sender, args);
            if (sender == null || args == null) {
                return;
            }

            if (args.PropertyName == "IsSelected") {

                // The flag flips on every IsSelected notification instead of reading the cell's
                // value, so it stays in step only while the notifications alternate between
                // selected and unselected.
                _selected = !_selected;
                if (_selected) {
                    var cell = sender as CustomViewCell;

                    _cellCore.SetBackgroundColor(cell.SelectedItemBackgroundColor.ToAndroid());
                }else
                    _cellCore.SetBackground(_unselectedBackground);
            }
        }
    }
}
