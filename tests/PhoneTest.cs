using System;
using System.IO;
using System.IO.IsolatedStorage;
using PhoneHost;
using Xunit;

// One app a phone: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace renzokueng.Tests
{
    // Each test starts from an empty isolated store and reads what MessageBox printed.
    public abstract class PhoneTest : IDisposable
    {
        protected readonly StringWriter output = new StringWriter();
        protected readonly IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();

        protected PhoneTest()
        {
            foreach (var name in store.GetFileNames())
            {
                store.DeleteFile(name);
            }
            Console.SetOut(output);
        }

        protected static T Find<T>(string name) => (T)Program.Page.FindName(name);

        protected static void Do(params string[] gestures)
        {
            foreach (var gesture in gestures)
            {
                Program.Gesture(gesture);
            }
        }

        public void Dispose()
        {
            if (Program.Page != null)
            {
                Program.Close();
            }
        }
    }
}
