/*
 * Validates and creates JSON Web Tokens and turns library failures into this library's exceptions.
 * Validation hands off to the token object itself with one HttpClient held for the service's
 * lifetime, then returns either the claims or the property bag. Validation failures become
 * TokenValidationException with a ValidationFailed reason. Creation builds a descriptor from the
 * supplied details, lets JsonWebTokenHandler produce the token string, and wraps any error in
 * TokenCreationException.
 */
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using Fenleria.Shared.Tokens.Exceptions;
using Fenleria.Shared.Tokens.Interfaces;
using Fenleria.Shared.Tokens.Tokens.Generation;
using Fenleria.Shared.Tokens.Tokens.Validation;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Fenleria.Shared.Tokens.Services
{
    public class JwtTokenService : IJwtTokenService
    {
        /// <summary>
        /// The name is public so the named client can be registered under the same name that the
        /// factory constructor requests.
        /// </summary>
        public const string HttpClientName = "TokenService";

        private readonly HttpClient httpClient; 

        public JwtTokenService(IHttpClientFactory httpClientFactory)
        {
            httpClient = httpClientFactory.CreateClient(HttpClientName);
        }

        /// <summary>
        /// Uses the given client directly without the factory; nothing in this class disposes it.
        /// </summary>
        public JwtTokenService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public async Task<IDictionary<string, object>> ValidateToken(IJwtToken token, JwtTokenValidationDetails validationDetails)
        {
            try
            {
                var validationResult = await token.ValidateAsync(validationDetails, httpClient);

                if (!validationResult.IsValid)
                {
                    // Throwing inside the try lets the catch clauses below map the result's
                    // exception. For example, an expired token's SecurityTokenExpiredException
                    // becomes a TokenValidationException with reason Expired.
                    throw validationResult.Exception;
                }

                // ReturnPropertyBag decides which of the result's two dictionaries the caller
                // receives.
                return validationDetails.ReturnPropertyBag ? validationResult.PropertyBag : validationResult.Claims;
            }
            catch (SecurityTokenValidationException ex)
            {
                // The original exception's message is kept and the original becomes the inner
                // exception; the switch below only adds a reason and detail text.
                var validationException = new TokenValidationException(ex.Message, ex);

                // Only these six subtypes get a reason; any other SecurityTokenValidationException
                // keeps Unknown and a null AdditionalMessage. Both an invalid lifetime and a
                // not-yet-valid token map to Lifetime, while SecurityTokenExpiredException maps to
                // Expired.
                switch (ex)
                {
                    case SecurityTokenInvalidAudienceException iaEx:
                        validationException.AdditionalMessage = $"Invalid audience: {iaEx.InvalidAudience}";
                        validationException.ValidationFailedReason = ValidationFailed.Audience;
                        break;
                    case SecurityTokenInvalidIssuerException iiEx:
                        validationException.AdditionalMessage = $"Invalid issuer: {iiEx.InvalidIssuer}";
                        validationException.ValidationFailedReason = ValidationFailed.Issuer;
                        break;
                    case SecurityTokenInvalidLifetimeException ltEx:
                        validationException.AdditionalMessage = $"LifeTime Expires: {ltEx.Expires}";
                        validationException.ValidationFailedReason = ValidationFailed.Lifetime;
                        break;
                    case SecurityTokenNotYetValidException nvEx:
                        validationException.AdditionalMessage = $"LifeTime NotBefore: {nvEx.NotBefore}";
                        validationException.ValidationFailedReason = ValidationFailed.Lifetime;
                        break;
                    case SecurityTokenExpiredException exEx:
                        validationException.AdditionalMessage = $"LifeTime Expires: {exEx.Expires}";
                        validationException.ValidationFailedReason = ValidationFailed.Expired;
                        break;
                    // Signature failures carry no detail text, so AdditionalMessage stays null.
                    case SecurityTokenInvalidSignatureException:
                        validationException.ValidationFailedReason = ValidationFailed.Signature;
                        break;
                }

                throw validationException;
            }
            catch (Exception ex) when (ex is ArgumentNullException or InvalidOperationException)
            {
                throw new TokenValidationException(ex.Message)
                {
                    ValidationFailedReason = ValidationFailed.InvalidArguments
                };
            }
        }

        public async Task<string> GenerateToken(JwtTokenGenerationDetails tokenDetails)
        {
            try
            {
                // A new handler is created on each call, so no handler state carries over between
                // generations.
                var tokenHandler = new JsonWebTokenHandler();

                var tokenDescriptor = await tokenDetails.GenerateDescriptor();

                // Errors from descriptor generation and from token creation both reach the catch
                // below.
                return tokenHandler.CreateToken(tokenDescriptor);
            }
            catch (Exception ex)
            {
                // Every failure, whatever its type, is wrapped so callers need to catch only
                // TokenCreationException.
                throw new TokenCreationException("Unable to create token", ex);
            }
        }
    }
}
