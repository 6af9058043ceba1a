using System;
using cyredex.ralmetia;
using System.Security.Cryptography;
using System.Text;

namespace cyredex
{
	internal sealed class CustomerClient : usaepayService
	{
		/**
		 * @brief Creates the usaepay API client.
		 *
		 * This function creates the USAePay client. When useMasterLocation is true, the calls use the
		 * master account token instead of the subaccount token.
		*/

		bool useMasterLocation;

		usaepayService client;
		ueHash hash = null;
		ueSecurityToken token = null;
		ueSecurityToken masterToken = null;
		CommunicationFields communicationFields = null;

		internal CustomerClient(){
			// Creates the client.
			client  = new usaepayService();
		}

		/**
		 * @brief Gets a customer from the USAePay server.
		 * 
		 */
		internal CustomerObject getCustomer(string CustomerRef){
			// masterToken is null unless IsMultiLocation was set.
			if(useMasterLocation) return client.getCustomer(masterToken, CustomerRef);
			else return client.getCustomer(token, CustomerRef);
		}

		/**
		 * @brief Deletes a payment method of a customer from the USAePay server.
		 */
		internal bool deleteCustomerPaymentMethod(string CustomerRef, string PaymentID){
			if(useMasterLocation) return client.deleteCustomerPaymentMethod(masterToken, CustomerRef, PaymentID);
			else return client.deleteCustomerPaymentMethod(token, CustomerRef, PaymentID);
		}

		/**
		 * @brief Adds a customer to the USAePay server.
		 */
		internal string addCustomer(CustomerObject CustomerRef){
			if(useMasterLocation) return client.addCustomer(masterToken, CustomerRef);
			else return client.addCustomer(token, CustomerRef);
		}

		/**
		 * @brief Generates a MD5 Hash of the input.
		 *
		 * Generates a MD5 Hash of the input.
		 */
		static string GenerateHash(string input) {   
			// Create a new instance of the MD5 object.
			MD5 md5Hasher = MD5.Create();

			// Convert the input string to a byte array and compute the hash.
			byte[] data = md5Hasher.ComputeHash(Encoding.Default.GetBytes(input));

			// Create a new Stringbuilder to collect the bytes and create a string.
			StringBuilder sBuilder = new StringBuilder();

			// Loop through each byte of the hashed data and format each one as a hexadecimal string.
			for (int i = 0; i < data.Length; i++) {
				// Each byte becomes two lowercase hex digits, so the 16-byte MD5 digest gives a
				// 32-character string.
				sBuilder.Append(data[i].ToString("x2"));
			}

			// Return the hexadecimal string.
			return sBuilder.ToString();
		}

		/**
		 * @brief Generates a security token to use with the API.
		 * 
		 * Generates a security token to use with the API. If something wrong happens, null is returned.
		 */
		ueSecurityToken getToken(string userName, string password){
			// Generates the token to access.
			try{
				// This field is overwritten on every call, so after a multi-location setup it
				// holds the master token's hash.
				hash =  new ueHash();

				ueSecurityToken token = new ueSecurityToken();
				token.SourceKey = userName;
				token.ClientIP = "127.0.0.1";
				token.PinHash = hash;
				hash.Type = "md5";
				// A new seed is drawn each time, so two tokens built from the same credentials
				// carry different hashes.
				hash.Seed = Guid.NewGuid().ToString();
				// The server is expected to rebuild this from the same three parts, so their order
				// matters: SourceKey, then Seed, then password.
				string pin = token.SourceKey+hash.Seed+password;
				hash.HashValue = GenerateHash(pin);

				return token;
			}catch(Exception){
				return null;
			}
		}

		/**
		 * @brief Recibe los datos de configuración.
		 * 
		 */
		internal void setCommunicationParams(CommunicationFields communicationFields){
			this.communicationFields = communicationFields;
			useMasterLocation = communicationFields.IsMultiLocation;
			// Tokens are built once here and reused by every later call until this method runs
			// again.
			token = this.getToken(communicationFields.UserName,communicationFields.UserPassword);
			if(communicationFields.IsMultiLocation) masterToken = this.getToken(communicationFields.MultiLocationUserName,communicationFields.MultiLocationPassword);
			else masterToken = null;
		}
	}
}
