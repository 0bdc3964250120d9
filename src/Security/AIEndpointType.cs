/*
 * Serializable AI endpoint choices: AzureAI at zero and Ollama at one.
 */
using System;
using Newtonsoft.Json;

namespace Belveza.Ftp4Elo.Configuration.Security
{
	[Serializable]
	public enum AIEndpointType
	{
		AzureAI=0,
		Ollama=1
	}
}
