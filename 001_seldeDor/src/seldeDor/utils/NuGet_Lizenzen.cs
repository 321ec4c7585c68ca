using System.Collections.Generic;
using seldeDor.Resources.layout.views;

namespace seldeDor.utils
{
    /// <summary>
    /// The licences of the libraries the app ships, as shown on the info page.
    /// </summary>
    public static class NuGet_Lizenzen
    {
        /// <summary>
        /// The paragraphs of the MIT licence. This one list instance is handed to every MIT entry.
        /// </summary>
        private static readonly List<string> MitText = new List<string>
        {
            "Permission is hereby granted, free of charge, to any person obtaining a copy of this software and associated documentation files (the \"Software\"), to deal in the Software without restriction, including without limitation the rights to use, copy, modify, merge, publish, distribute, sublicense, and/or sell copies of the Software, and to permit persons to whom the Software is furnished to do so, subject to the following conditions:",
            "The above copyright notice and this permission notice shall be included in all copies or substantial portions of the Software.",
            "THE SOFTWARE IS PROVIDED \"AS IS\", WITHOUT WARRANTY OF ANY KIND, EXPRESS OR IMPLIED, INCLUDING BUT NOT LIMITED TO THE WARRANTIES OF MERCHANTABILITY, FITNESS FOR A PARTICULAR PURPOSE AND NONINFRINGEMENT. IN NO EVENT SHALL THE AUTHORS OR COPYRIGHT HOLDERS BE LIABLE FOR ANY CLAIM, DAMAGES OR OTHER LIABILITY, WHETHER IN AN ACTION OF CONTRACT, TORT OR OTHERWISE, ARISING FROM, OUT OF OR IN CONNECTION WITH THE SOFTWARE OR THE USE OR OTHER DEALINGS IN THE SOFTWARE."
        };

        /// <summary>
        /// The paragraphs of the Apache 2.0 notice, shared in the same way as the MIT list.
        /// </summary>
        private static readonly List<string> ApacheText = new List<string>
        {
            "Licensed under the Apache License, Version 2.0 (the \"License\"); you may not use this file except in compliance with the License. You may obtain a copy of the License at",
            "http://www.apache.org/licenses/LICENSE-2.0",
            "Unless required by applicable law or agreed to in writing, software distributed under the License is distributed on an \"AS IS\" BASIS, WITHOUT WARRANTIES OR CONDITIONS OF ANY KIND, either express or implied. See the License for the specific language governing permissions and limitations under the License."
        };

        public static LizenzView GetEssentials()
        {
            return Create("Xamarin.Essentials (MIT License)", "Copyright (c) Microsoft Corporation", MitText);
        }

        public static LizenzView GetNewtonsoftJson()
        {
            return Create("Newtonsoft.Json (MIT License)", "Copyright (c) 2007 James Newton-King", MitText);
        }

        public static LizenzView GetSqliteNet()
        {
            return Create("sqlite-net (MIT License)", "Copyright (c) Krueger Systems, Inc.", MitText);
        }

        public static LizenzView GetZXingNetMobile()
        {
            return Create("ZXing.Net.Mobile (Apache License 2.0)", "Copyright (c) Redth", ApacheText);
        }

        public static LizenzView GetAndroidSupportComponents()
        {
            return Create("Android Support Components (MIT License)", "Copyright (c) .NET Foundation Contributors", MitText);
        }

        private static LizenzView Create(string title, string copyright, List<string> text)
        {
            return new LizenzView
            {
                Title = title,
                Copyright = new List<string> { copyright },
                Text = text
            };
        }
    }
}
