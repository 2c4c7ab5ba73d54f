using System;

namespace CONTENTdm.Interfaces
{
    /// <summary>
    /// Progress display driven by a worker thread: a step counter with a caption.
    /// Disposing it closes the display.
    /// </summary>
    public interface IProgress : IDisposable
    {
        /// <summary>
        /// Total number of steps; may grow while the operation runs.
        /// </summary>
        uint Maximum { get; set; }

        /// <summary>
        /// Caption shown with the progress.
        /// </summary>
        string TextTemplateItems { get; set; }

        /// <summary>
        /// Advances the progress by one step and repaints it on the UI thread.
        /// </summary>
        /// <returns>true when the user cancelled the operation</returns>
        bool UpdateProgressItems();

        /// <summary>
        /// Repaints the caption.
        /// </summary>
        void RefreshProgress();
    }
}
