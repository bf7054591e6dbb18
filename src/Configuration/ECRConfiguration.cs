/*
 * Holds the region, access key pair and optional session token that ECRClient's configuration
 * constructor reads. The constructor sets all four, and each stays settable afterward.
 */
namespace AWSECR.Configuration
{
    public class ECRConfiguration : IECRConfiguration
    {
        public ECRConfiguration(string awsAccessKey, string awsSecretAccessKey, string awsSessionToken, string region)
        {
            Region = region;
            AwsAccessKey = awsAccessKey;
            AwsSecretAccessKey = awsSecretAccessKey;
            AwsSessionToken = awsSessionToken;
        }

        public string Region { get; set; }
        public string AwsAccessKey { get; set; }
        public string AwsSecretAccessKey { get; set; }
        public string AwsSessionToken { get; set; }
    }
}
