namespace Launcher.Core.IO.Advanced.Chunked
{
    /// <summary>
    /// A download worker with the buffer it reads chunks into, until it is released.
    /// </summary>
    public class WorkerBuffer
    {
        private readonly DownloadWorker worker;

        private byte[] buffer;

        public WorkerBuffer(DownloadWorker worker, byte[] buffer)
        {
            this.worker = worker;
            this.buffer = buffer;
        }

        /// <summary>
        /// The new worker is handed this same buffer array, so both work on one array.
        /// </summary>
        public WorkerBuffer(DownloadJob job, byte[] buffer) : this(new DownloadWorker(job, 0, buffer), buffer)
        {
        }

        public DownloadJob PipelineData
        {
            get { return worker.GetJob(); }
        }

        public DownloadWorker GetWorker()
        {
            return worker;
        }

        public byte[] GetBuffer()
        {
            return buffer;
        }

        public void Release()
        {
            // Only this holder's reference is dropped; GetBuffer answers null afterwards.
            buffer = null;
        }

        /// <summary>
        /// Finishing a check and finishing a download both just release the buffer.
        /// </summary>
        public void FinishChecking()
        {
            Release();
        }

        public void FinishDownloading()
        {
            Release();
        }
    }
}
