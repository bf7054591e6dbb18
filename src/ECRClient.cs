/*
 * Wraps one AmazonECRClient, built by either constructor, for four async Elastic Container
 * Registry reads. Both Load methods page by passing each response's NextToken into the next
 * request until none is returned, collecting every page. The two single lookups return the first
 * entry or null. SDK exceptions reach the caller unchanged.
 */
using Amazon;
using Amazon.ECR;
using Amazon.ECR.Model;
using Amazon.Runtime;
using AWSECR.Configuration;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace AWSECR
{
    public class ECRClient
    {
        /// <summary>
        /// Set once in a constructor and shared by every request method; the instance holds no
        /// other state.
        /// </summary>
        private readonly AmazonECRClient _client;

        /// <summary>
        /// Always uses basic credentials with no session token; region is a system name such as
        /// us-east-1.
        /// </summary>
        public ECRClient(string accessKey, string secretKey, string region)
        {
            var credential = new BasicAWSCredentials(accessKey, secretKey);
            _client = new AmazonECRClient(credential, RegionEndpoint.GetBySystemName(region));
        }

        /// <summary>
        /// The key pair, the session token when one is set, and the region are read from the configuration.
        /// </summary>
        public ECRClient(IECRConfiguration configuration)
        {
            // IsNullOrEmpty makes an empty token count as absent, so only a non-empty token yields
            // session credentials.
            AWSCredentials credential = string.IsNullOrEmpty(configuration.AwsSessionToken)
                ? new BasicAWSCredentials(configuration.AwsAccessKey, configuration.AwsSecretAccessKey)
                : new SessionAWSCredentials(configuration.AwsAccessKey, configuration.AwsSecretAccessKey, configuration.AwsSessionToken);
            _client = new AmazonECRClient(credential, RegionEndpoint.GetBySystemName(configuration.Region));
        }

        /// <summary>
        /// Returns every repository matching the given names, or every repository the credentials
        /// can list when the list is empty; a null list throws at the Count check.
        /// </summary>
        public async Task<List<Repository>> LoadRepositoriesAsync(List<string> repositoryNames)
        {
            try
            {
                var repositories = new List<Repository>();
                string nextToken = null;

                do
                {
                    var request = new DescribeRepositoriesRequest();
                    // Named lookups carry no page size; only the full listing asks for up to 1000
                    // per page.
                    if (repositoryNames.Count > 0)
                    {
                        request.RepositoryNames.AddRange(repositoryNames);
                    }
                    else
                    {
                        request.MaxResults = 1000;
                    }
                    // Null on the first pass, then the token from the previous page, so each
                    // request resumes where the last stopped.
                    request.NextToken = nextToken;

                    var response = await _client.DescribeRepositoriesAsync(request);
                    // A page is appended only on an OK status; its NextToken decides whether
                    // another request follows.
                    if (response.HttpStatusCode == HttpStatusCode.OK)
                    {
                        nextToken = response.NextToken;
                        repositories.AddRange(response.Repositories);
                    }
                } while (!string.IsNullOrEmpty(nextToken));

                return repositories;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Collects every image of one repository, up to 1000 per page.
        /// </summary>
        public async Task<List<ImageDetail>> LoadImagesAsync(string repositoryName)
        {
            try
            {
                var images = new List<ImageDetail>();
                string nextToken = null;

                do
                {
                    var request = new DescribeImagesRequest();
                    request.RepositoryName = repositoryName;
                    request.MaxResults = 1000;
                    request.NextToken = nextToken;

                    var response = await _client.DescribeImagesAsync(request);
                    if (response.HttpStatusCode == HttpStatusCode.OK)
                    {
                        nextToken = response.NextToken;
                        images.AddRange(response.ImageDetails);
                    }
                } while (!string.IsNullOrEmpty(nextToken));

                return images;
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Returns the first detail for the tagged image, or null on a non-OK status or empty
        /// result.
        /// </summary>
        public async Task<ImageDetail> GetImagesAsync(string repositoryName, string imageTag)
        {
            try
            {
                ImageDetail image = null;

                var request = new DescribeImagesRequest();
                request.RepositoryName = repositoryName;
                request.ImageIds.Add( new ImageIdentifier {  ImageTag =  imageTag });
                var response = await _client.DescribeImagesAsync(request);

                if (response.HttpStatusCode == HttpStatusCode.OK && response.ImageDetails.Count > 0)
                {
                    image = response.ImageDetails[0];                    
                }

                return image;
            }
            catch (Exception ex)
            {
                throw;
            }
        }



        /// <summary>
        /// Returns only the first AuthorizationData entry for the given registry IDs, or null on a
        /// non-OK status or empty list.
        /// </summary>
        public async Task<AuthorizationData> GetAuthorizationToken(List<string> registryIds)
        {
            try
            {
                AuthorizationData authorizationData = null;

                var request = new GetAuthorizationTokenRequest();
                request.RegistryIds = registryIds;
                var response = await _client.GetAuthorizationTokenAsync(request);

                if (response.HttpStatusCode == HttpStatusCode.OK && response.AuthorizationData.Count > 0)
                {
                    authorizationData = response.AuthorizationData[0];
                }

                return authorizationData;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

    }
}
