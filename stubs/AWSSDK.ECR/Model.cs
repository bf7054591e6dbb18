// Stand-in for the model types of the AWSSDK.ECR package: only the members that AWSECR uses.
using Amazon.Runtime;
using System.Collections.Generic;

namespace Amazon.ECR.Model
{
    public class DescribeRepositoriesRequest
    {
        public List<string> RepositoryNames { get; set; } = new List<string>();
        public int? MaxResults { get; set; }
        public string NextToken { get; set; }
    }

    public class DescribeRepositoriesResponse : AmazonWebServiceResponse
    {
        public List<Repository> Repositories { get; set; }
        public string NextToken { get; set; }
    }

    public class Repository
    {
        public string RepositoryName { get; set; }
        public string RepositoryUri { get; set; }
    }

    public class DescribeImagesRequest
    {
        public string RepositoryName { get; set; }
        public List<ImageIdentifier> ImageIds { get; set; } = new List<ImageIdentifier>();
        public int? MaxResults { get; set; }
        public string NextToken { get; set; }
    }

    public class DescribeImagesResponse : AmazonWebServiceResponse
    {
        public List<ImageDetail> ImageDetails { get; set; }
        public string NextToken { get; set; }
    }

    public class ImageIdentifier
    {
        /// <summary>
        /// The real ImageIdentifier also has ImageDigest, so images can be named by digest. This
        /// stub allows naming by tag only.
        /// </summary>
        public string ImageTag { get; set; }
    }

    public class ImageDetail
    {
        public string ImageDigest { get; set; }
        public List<string> ImageTags { get; set; }
    }

    public class GetAuthorizationTokenRequest
    {
        public List<string> RegistryIds { get; set; }
    }

    public class GetAuthorizationTokenResponse : AmazonWebServiceResponse
    {
        public List<AuthorizationData> AuthorizationData { get; set; }
    }

    public class AuthorizationData
    {
        public string AuthorizationToken { get; set; }
        public string ProxyEndpoint { get; set; }
    }
}
