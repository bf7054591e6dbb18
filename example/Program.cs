/*
 * Lists every repository in the registry with its URI, each image's digest and tags, and the image
 * tagged latest if there is one. It then decodes the login token and prints its user name and
 * proxy endpoint.
 */
using AWSECR;
using AWSECR.Configuration;
using System;
using System.Collections.Generic;
using System.Text;

// Usage: dotnet run --project example -- <accessKey> <secretKey> <region>
var client = new ECRClient(new ECRConfiguration(args[0], args[1], null, args[2]));

foreach (var repository in await client.LoadRepositoriesAsync(new List<string>()))
{
    Console.WriteLine($"{repository.RepositoryName} {repository.RepositoryUri}");
    foreach (var image in await client.LoadImagesAsync(repository.RepositoryName))
    {
        Console.WriteLine($"  {image.ImageDigest} [{string.Join(", ", image.ImageTags)}]");
    }
    var latest = await client.GetImagesAsync(repository.RepositoryName, "latest");
    Console.WriteLine(latest == null ? "  no image tagged latest" : $"  latest: {latest.ImageDigest}");
}

var token = await client.GetAuthorizationToken(null);
// The token decodes to user:password. Only the part before the first colon is printed, so the
// password never reaches the console.
var user = Encoding.UTF8.GetString(Convert.FromBase64String(token.AuthorizationToken)).Split(':')[0];
Console.WriteLine($"login: {user} at {token.ProxyEndpoint}");
