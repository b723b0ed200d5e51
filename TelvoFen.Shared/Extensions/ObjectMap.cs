/*
 * Converts any object to T by serializing it to JSON and reading it back with the same shared
 * options, so matching properties carry over.
 */
using System.Text.Json;
using TelvoFen.Shared.Contanst;

namespace TelvoFen.Shared.Extensions
{
    public static class ObjectMap
    {
        public static T To<T>(this object sender)
        {
            return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(sender, SerializerOption.Default), SerializerOption.Default);
        }
    }
}
