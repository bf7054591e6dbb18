/*
 * Checks ECRClient against the in-process stub service. The tests cover paging through
 * repositories and images, lookup by name and by tag, the error for an unknown repository, and the
 * login token and endpoint for the default or a named registry. Expected names, digests and hosts
 * come from the fixed registry file, so they change with it.
 */
using Amazon.Runtime;
using AWSECR;
using AWSECR.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace AWSECR.Tests
{
    // Runs against the registry file of stubs/AWSSDK.ECR (registry 123456789012, pages of 2).
    public class ECRClientTests
    {
        private readonly ECRClient _client = new ECRClient("AKIDEXAMPLE", "secret", "eu-west-1");

        [Fact]
        public async Task LoadRepositoriesAsync_with_no_names_returns_every_page()
        {
            var repositories = await _client.LoadRepositoriesAsync(new List<string>());

            // The stub caps pages at 2, so three repositories take two calls. This passes only if
            // LoadRepositoriesAsync follows NextToken.
            Assert.Equal(new[] { "web", "api", "empty" }, repositories.Select(r => r.RepositoryName));
            // The URI is registry id, then .dkr.ecr., the region, .amazonaws.com/, and the name.
            // Index 1 is api.
            Assert.Equal("123456789012.dkr.ecr.eu-west-1.amazonaws.com/api", repositories[1].RepositoryUri);
        }

        [Fact]
        public async Task LoadRepositoriesAsync_with_names_returns_those_and_refuses_unknown_ones()
        {
            var client = new ECRClient(new ECRConfiguration("AKIDEXAMPLE", "secret", null, "us-east-1"));

            // This passes only if LoadRepositoriesAsync leaves MaxResults unset when names are
            // given, because the stub rejects that pairing. Results follow request order, not file
            // order.
            var repositories = await client.LoadRepositoriesAsync(new List<string> { "empty", "web" });

            Assert.Equal(new[] { "empty", "web" }, repositories.Select(r => r.RepositoryName));
            var error = await Assert.ThrowsAsync<AmazonServiceException>(() => client.LoadRepositoriesAsync(new List<string> { "missing" }));
            Assert.Equal("RepositoryNotFoundException", error.ErrorCode);
        }

        [Fact]
        public async Task LoadImagesAsync_returns_every_page()
        {
            var images = await _client.LoadImagesAsync("web");

            // Three images also span two pages of 2.
            Assert.Equal(new[] { "sha256:a1", "sha256:a2", "sha256:a3" }, images.Select(i => i.ImageDigest));
        }

        [Fact]
        public async Task GetImagesAsync_finds_by_tag_or_returns_null()
        {
            Assert.Equal("sha256:a2", (await _client.GetImagesAsync("web", "1.1")).ImageDigest);
            // The stub returns an empty list when no tag matches, so GetImagesAsync must turn that
            // into null rather than throw.
            Assert.Null(await _client.GetImagesAsync("web", "v1"));
        }

        [Fact]
        public async Task GetAuthorizationToken_uses_the_default_or_named_registry()
        {
            var data = await _client.GetAuthorizationToken(null);

            var token = Encoding.UTF8.GetString(Convert.FromBase64String(data.AuthorizationToken));
            Assert.StartsWith("AWS:", token);
            Assert.True(token.Length > 4);
            Assert.Equal("https://123456789012.dkr.ecr.eu-west-1.amazonaws.com", data.ProxyEndpoint);
            // Naming a registry changes only the host. The region stays the client's.
            data = await _client.GetAuthorizationToken(new List<string> { "210987654321" });
            Assert.Equal("https://210987654321.dkr.ecr.eu-west-1.amazonaws.com", data.ProxyEndpoint);
        }
    }
}
