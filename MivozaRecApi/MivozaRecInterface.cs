/*
 * Declares the section/key read and write contract shared by both stores.
 */
using System;

namespace MivozaRecApi
{
    public interface MivozaRecInterface
    {
        void WriteValue(string Section, string Key, Object Value);
        Object ReadValue(String Section, String Key);
    }
}
