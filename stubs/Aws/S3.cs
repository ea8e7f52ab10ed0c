// Stand-in for the AWS SDK for Unity: S3 client over a local folder (AWS_STUB_S3_ROOT, one subfolder per bucket).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Amazon.Runtime;
using Amazon.S3.Model;

namespace Amazon.S3
{
    public class AmazonS3Config
    {
    }

    public class AmazonS3Exception : AmazonServiceException
    {
        public AmazonS3Exception(string message, Exception innerException = null) : base(message, innerException) { }
    }

    public class AmazonS3Client
    {
        const int MaxKeys = 1000;

        /// <summary>
        /// The credentials and region are ignored here. The SDK's client uses them to sign each
        /// request and to send it to that region's endpoint.
        /// </summary>
        public AmazonS3Client(string awsAccessKeyId, string awsSecretAccessKey, RegionEndpoint region)
        {
        }

        static string Root
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("AWS_STUB_S3_ROOT");
                return string.IsNullOrEmpty(root) ? Path.Combine(AppContext.BaseDirectory, "bucket") : root;
            }
        }

        static string BucketDir(string bucketName)
        {
            var dir = string.IsNullOrEmpty(bucketName) || bucketName.Contains('/') || bucketName.Contains('\\') || bucketName == "." || bucketName == ".."
                ? null : Path.Combine(Root, bucketName);
            if (dir == null || !Directory.Exists(dir))
                throw new AmazonS3Exception("NoSuchBucket: The specified bucket does not exist: " + bucketName);
            return dir;
        }

        static int CompareUtf8(string a, string b)
        {
            return Encoding.UTF8.GetBytes(a).AsSpan().SequenceCompareTo(Encoding.UTF8.GetBytes(b));
        }

        public void ListObjectsAsync(ListObjectsRequest request, Action<AmazonServiceResult<ListObjectsRequest, ListObjectsResponse>> callback)
        {
            ListObjectsResponse response = null;
            Exception error = null;
            try
            {
                response = List(request);
            }
            catch (Exception e)
            {
                error = e as AmazonS3Exception ?? new AmazonS3Exception(e.Message, e);
            }
            // The callback runs on the calling thread before ListObjectsAsync returns. The SDK
            // calls it only after the request to S3 has completed.
            callback?.Invoke(new AmazonServiceResult<ListObjectsRequest, ListObjectsResponse>(request, response, error));
        }

        static ListObjectsResponse List(ListObjectsRequest request)
        {
            var dir = BucketDir(request.BucketName);
            var prefix = request.Prefix ?? string.Empty;
            var delimiter = request.Delimiter;

            var keys = new List<string>();
            var sizes = new Dictionary<string, long>();
            foreach (var entry in new DirectoryInfo(dir).EnumerateFileSystemInfos("*", SearchOption.AllDirectories))
            {
                var key = Path.GetRelativePath(dir, entry.FullName).Replace(Path.DirectorySeparatorChar, '/');
                if (entry is DirectoryInfo) key += "/";
                if (!key.StartsWith(prefix, StringComparison.Ordinal)) continue;
                keys.Add(key);
                sizes[key] = entry is FileInfo file ? file.Length : 0;
            }
            keys.Sort(CompareUtf8);

            var response = new ListObjectsResponse();
            foreach (var key in keys)
            {
                // This response has no IsTruncated flag or NextMarker, unlike the SDK's. A listing
                // cut off at 1000 entries gives no sign that more keys exist.
                if (response.S3Objects.Count + response.CommonPrefixes.Count >= MaxKeys) break;
                var cut = string.IsNullOrEmpty(delimiter) ? -1 : key.IndexOf(delimiter, prefix.Length, StringComparison.Ordinal);
                if (cut < 0)
                {
                    response.S3Objects.Add(new S3Object { Key = key, Size = sizes[key] });
                    continue;
                }
                var common = key.Substring(0, cut + delimiter.Length);
                if (response.CommonPrefixes.Count == 0 || response.CommonPrefixes[^1] != common)
                    response.CommonPrefixes.Add(common);
            }
            return response;
        }

        public void GetObjectAsync(string bucketName, string key, Action<AmazonServiceResult<GetObjectRequest, GetObjectResponse>> callback)
        {
            var request = new GetObjectRequest { BucketName = bucketName, Key = key };
            GetObjectResponse response = null;
            Exception error = null;
            try
            {
                response = new GetObjectResponse { ResponseStream = Open(bucketName, key) };
            }
            catch (Exception e)
            {
                error = e as AmazonS3Exception ?? new AmazonS3Exception(e.Message, e);
            }
            // The caller owns the response stream and disposes of it.
            callback?.Invoke(new AmazonServiceResult<GetObjectRequest, GetObjectResponse>(request, response, error));
        }

        static Stream Open(string bucketName, string key)
        {
            var dir = BucketDir(bucketName);
            if (!string.IsNullOrEmpty(key))
            {
                var path = Path.TrimEndingDirectorySeparator(Path.GetFullPath(Path.Combine(dir, key)));
                var sameKey = Path.GetRelativePath(dir, path).Replace(Path.DirectorySeparatorChar, '/');
                if (sameKey == key && File.Exists(path))
                    return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
                if (sameKey + "/" == key && Directory.Exists(path))
                    return new MemoryStream(Array.Empty<byte>(), false);
            }
            throw new AmazonS3Exception("NoSuchKey: The specified key does not exist: " + key);
        }
    }
}

namespace Amazon.S3.Model
{
    public class ListObjectsRequest
    {
        public string BucketName { get; set; }
        public string Prefix { get; set; }
        public string Delimiter { get; set; }
    }

    public class ListObjectsResponse
    {
        public List<S3Object> S3Objects { get; } = new List<S3Object>();
        public List<string> CommonPrefixes { get; } = new List<string>();
    }

    public class S3Object
    {
        public string Key { get; set; }
        public long Size { get; set; }
    }

    public class GetObjectRequest
    {
        public string BucketName { get; set; }
        public string Key { get; set; }
    }

    public class GetObjectResponse
    {
        public Stream ResponseStream { get; set; }
    }
}
