namespace GooglePlayGames.BasicApi
{
    using System.Security.Cryptography;

    // <summary>
    // A delegate to encrypt or decrypt a byte array by some scheme agreed upon
    // by the client and server. This will be applied to the save data buffer
    // before sending it to Google so that only this client will be able to
    // interpret the data.
    //
    // This decoupling of Google's cloud save API and conflict resolution allows
    // a client to write an encryption scheme as simple or complex as desired.
    //
    // If the passed in buffer is null, null must be returned.

    // If during encryption, null is returned, the client will abort the save
    // with a call back of InvalidInput.

    // If during decryption, null is returned, the client will attempt to load
    // theata again after a certain number of retries it will call back with a
    // result of InProgress and a null byte buffer on open.
    //
    // Parameters:
    // bool encrypt - if true the data is to be encrypted, otherwise it is
    // decrypted.
    // byte[] data - the data to be encrypted or decrypted.
    //
    // Returns:
    // byte[] - encrypted/decrypted data or null to signal (in the case of
    // decryption) to continue to fetch again, or (in the case of encryption) to
    // signal a failure to perform the encryption.
    // </summary>
    public delegate byte[] BufferEncrypter(bool encrypt, byte[] data);
}
