// Stand-in for the AWSSDK.ECR package's client and the ECR service: answers in-process from the
// registry file registry.json beside the assembly. No HTTP; credentials are not checked.
using Amazon.ECR.Model;
using Amazon.Runtime;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Amazon.ECR
{
    public class AmazonECRClient
    {
        private record Entry(string RepositoryName, List<ImageDetail> Images);
        private record Registry(string RegistryId, int PageSize, List<Entry> Repositories);

        private readonly Registry _registry;
        private readonly string _region;

        public AmazonECRClient(AWSCredentials credentials, RegionEndpoint region)
        {
            var json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "registry.json"));
            _registry = JsonSerializer.Deserialize<Registry>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            _region = region.SystemName;
        }

        public Task<DescribeRepositoriesResponse> DescribeRepositoriesAsync(DescribeRepositoriesRequest request)
        {
            var named = request.RepositoryNames.Count > 0;
            if (named && request.MaxResults != null)
            {
                throw Error("InvalidParameterException", "maxResults cannot be given with repositoryNames");
            }
            var entries = named ? request.RepositoryNames.Select(Find).ToList() : _registry.Repositories;
            var page = Page(entries, request.MaxResults, request.NextToken, out var next);
            return Task.FromResult(new DescribeRepositoriesResponse
            {
                Repositories = page.Select(e => new Repository { RepositoryName = e.RepositoryName, RepositoryUri = Host(_registry.RegistryId) + "/" + e.RepositoryName }).ToList(),
                NextToken = next,
                HttpStatusCode = HttpStatusCode.OK
            });
        }

        public Task<DescribeImagesResponse> DescribeImagesAsync(DescribeImagesRequest request)
        {
            var images = Find(request.RepositoryName).Images;
            if (request.ImageIds.Count > 0)
            {
                // An unknown tag only drops out of the list here, whereas the ECR service answers
                // DescribeImages for an image that does not exist with ImageNotFoundException.
                images = images.Where(i => request.ImageIds.Any(id => i.ImageTags.Contains(id.ImageTag))).ToList();
            }
            var page = Page(images, request.MaxResults, request.NextToken, out var next);
            return Task.FromResult(new DescribeImagesResponse { ImageDetails = page, NextToken = next, HttpStatusCode = HttpStatusCode.OK });
        }

        public Task<GetAuthorizationTokenResponse> GetAuthorizationTokenAsync(GetAuthorizationTokenRequest request)
        {
            var ids = request.RegistryIds?.Count > 0 ? request.RegistryIds : new List<string> { _registry.RegistryId };
            return Task.FromResult(new GetAuthorizationTokenResponse
            {
                AuthorizationData = ids.Select(id => new AuthorizationData
                {
                    AuthorizationToken = Convert.ToBase64String(Encoding.UTF8.GetBytes("AWS:" + Convert.ToHexString(RandomNumberGenerator.GetBytes(16)))),
                    ProxyEndpoint = "https://" + Host(id)
                }).ToList(),
                HttpStatusCode = HttpStatusCode.OK
            });
        }

        private string Host(string registryId) => $"{registryId}.dkr.ecr.{_region}.amazonaws.com";

        private Entry Find(string name) =>
            _registry.Repositories.FirstOrDefault(e => e.RepositoryName == name)
            ?? throw Error("RepositoryNotFoundException", $"The repository '{name}' does not exist in the registry '{_registry.RegistryId}'");

        // A page holds at most maxResults items (100 when unset) and at most the file's pageSize; the token
        // is the index where the next page starts, null after the last page.
        private List<T> Page<T>(List<T> items, int? maxResults, string token, out string next)
        {
            var start = token == null ? 0 : int.Parse(token);
            var size = Math.Min(maxResults ?? 100, _registry.PageSize);
            next = start + size < items.Count ? (start + size).ToString() : null;
            return items.Skip(start).Take(size).ToList();
        }

        private static AmazonServiceException Error(string code, string message) => new AmazonServiceException(message) { ErrorCode = code };
    }
}
